/*
 * Lists the ItemPedido rows for one client and a set of product codes that are still pending. An
 * item qualifies when it is NaoFaturado, its Pedido is AguardandoFaturamento and its TipoOperacao
 * HierarquiaNumero starts with "2". The query joins Pedido, TipoOperacao and Produto through
 * aliases and puts the list in the output. Exceptions become an unknown-error result.
 */
using GalraRo.Application.Orcamento.CasosDeUso.DB;
using GalraRo.Comum;
using GalraRo.Core;
using GalraRo.Entidades.Venda;
using NHibernate;
using NHibernate.Criterion;
using System;
using System.Collections.Generic;
using GalraRo.Entidades.Comum;

namespace GalraRo.Application.Orcamento.CasosDeUso.ItemPedido.ListarPendentesEntregaPorClienteProdutosUseCase
{
    public class ListarPendentesEntregaPorClienteProdutos : IListarPendentesEntregaPorClienteProdutos
    {
        public ResultadoOperacao<ListarPendentesEntregaPorClienteProdutosOutput> Executar(ListarPendentesEntregaPorClienteProdutosInput input, ISession session)
        {
            try
            {
                // These null locals serve only as alias targets for the QueryOver lambdas and are
                // never assigned.
                Entidades.Venda.Pedido pedido = null;
                Entidades.Venda.ItemPedido item = null;
                Entidades.Produto.Produto produto = null;
                TipoOperacao tipoOperacao = null;

                var output = new ListarPendentesEntregaPorClienteProdutosOutput();

                // IsInsensitiveLike with MatchMode.Start matches by prefix, so "2", "2.1" and "21"
                // all pass; IsInG keeps only items whose product code is in CodigosProdutos.
                output.ItensPedido = session.QueryOver<Entidades.Venda.ItemPedido>(() => item)
                    .JoinAlias(() => item.Pedido, () => pedido)
                    .JoinAlias(() => pedido.TipoOperacao, () => tipoOperacao)
                    .JoinAlias(() => item.Produto, () => produto)
                    .Where(() => item.SituacaoFaturamento == SituacaoDeFaturamentoItemPedido.NaoFaturado)
                    .Where(() => pedido.Situacao == SituacaoVenda.AguardandoFaturamento)
                    .WhereRestrictionOn(() => tipoOperacao.HierarquiaNumero)
                        .IsInsensitiveLike("2", MatchMode.Start)
                    .Where(() => pedido.Cliente.Codigo == input.CodigoCliente)
                    .WhereRestrictionOn(() => item.Produto.Codigo).IsInG(input.CodigosProdutos)
                    .List();

                return ResultadoOperacao<ListarPendentesEntregaPorClienteProdutosOutput>.Sucesso(output);
            }
            catch (Exception ex)
            {
                return ResultadoOperacao<ListarPendentesEntregaPorClienteProdutosOutput>.ErroDesconhecido(ex);
            }
        }
    }
}
