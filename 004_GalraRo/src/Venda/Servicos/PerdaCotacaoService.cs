/*
 * Serves a quote's lost-sale records by listing them, saving a new one and preparing data for
 * registering one. When a quote identifier is given, listing reads the losses held by that quote,
 * optionally narrowed by product codes. Without an identifier, listing hands filtering and paging
 * to the repository. Saving and preparing both load the quote by identifier and map it to
 * contracts with Transform.
 */
using GalraRo.Core;
using GalraRo.Core.Exceptions;
using GalraRo.Data.Pagging;
using GalraRo.Repositorios.Venda.Orcamento;
using GalraRo.Spring.Data;
using GalraRo.Venda.Contratos;
using GalraRo.Venda.Contratos.CotacoesPerdidas;
using GalraRo.Venda.Contratos.Orcamento;
using GalraRo.Venda.Contratos.Orcamento.PerdaCotacao;
using Spring.Transaction.Interceptor;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.ServiceModel;

namespace GalraRo.Venda.Servicos
{
    /// <summary>
    /// A new service instance is created for each call, so no instance state carries between
    /// requests.
    /// </summary>
    [ServiceBehavior(AddressFilterMode = AddressFilterMode.Any, InstanceContextMode = InstanceContextMode.PerCall)]
    public class PerdaCotacaoService : IPerdaCotacaoService
    {
        /// <summary>
        /// This is a read-only transaction at read-uncommitted isolation, so it may see rows that
        /// are not yet committed.
        /// </summary>
        [Transaction(IsolationLevel.ReadUncommitted, ReadOnly = true)]
        public PageMessage<CotacaoPerdidaContract> ListarCotacoesPerdidas(FiltrosCotacaoPerdidaContract filtrosCotacaoPerdidaContract)
        {
            PageMessage<Entidades.Venda.Orcamento.PerdaCotacao> retorno = null;

            // A quote identifier switches to that quote's in-memory list of losses instead of the
            // repository query.
            if (!string.IsNullOrEmpty(filtrosCotacaoPerdidaContract.IdentificadorOrcamento))
            {
                var orcamento = Entidades.Venda.Orcamento.Orcamento.Obter(filtrosCotacaoPerdidaContract.IdentificadorOrcamento, false);
                var perdaCotacoes = orcamento?.PerdasCotacao;

                // Product codes are compared after trimming both sides, so " A1 " matches a loss
                // for "A1". An empty or null code list leaves the losses unfiltered.
                if (filtrosCotacaoPerdidaContract.CodigosProdutos != null
                    && filtrosCotacaoPerdidaContract.CodigosProdutos.Any() && perdaCotacoes != null)
                    perdaCotacoes = perdaCotacoes.Where(c => filtrosCotacaoPerdidaContract.CodigosProdutos.Any(p =>
                        p.Trim() == c.CodigoProduto.Trim())).ToList();

                // An unknown quote, a quote without losses, or a filter that removes every loss
                // raises RegisterNotFoundException.
                if (perdaCotacoes == null || !perdaCotacoes.Any())
                    throw new RegisterNotFoundException();

                // Every matching loss is returned on one page, with RowsCount equal to the list
                // size.
                retorno = new PageMessage<Entidades.Venda.Orcamento.PerdaCotacao>
                {
                    Entities = perdaCotacoes,
                    RowsCount = perdaCotacoes?.Count ?? 0,
                    ActualPage = 1
                };

                return retorno?.Transform<PageMessage<CotacaoPerdidaContract>>();
            }

            // Without an identifier, the repository applies the filters and paging itself.
            retorno = DomainBaseRepository<Entidades.Venda.Orcamento.PerdaCotacao, IPerdaCotacaoRepository>.Repository.Listar(filtrosCotacaoPerdidaContract);

            return retorno?.Transform<PageMessage<CotacaoPerdidaContract>>();
        }

        /// <summary>
        /// Unlike the listing methods, this transaction is not marked read-only.
        /// </summary>
        [Transaction(IsolationLevel.ReadUncommitted)]
        public ItensTotaisOrcamentoContract SalvarRegistroPerdaCotacao(string identificadorOrcamento, SalvarRegistroPerdaCotacaoContract registroPerdaCotacao)
        {
            var orcamento = Entidades.Venda.Orcamento.Orcamento.Obter(identificadorOrcamento, false);
            // The quote registers the loss itself, and the quote is mapped to the result
            // afterwards.
            orcamento.RegistrarPerdaCotacao(registroPerdaCotacao);
            return orcamento.Transform<ItensTotaisOrcamentoContract>();
        }

        [Transaction(IsolationLevel.ReadUncommitted, ReadOnly = true)]
        public RegistrarPerdaCotacaoContract RegistrarCotacoesPerdidasPorOrcamento(string identificadorOrcamento, List<int> itenSelecionados)
        {
            var orcamento = Entidades.Venda.Orcamento.Orcamento.Obter(identificadorOrcamento, false);
            // Preparing a loss record requires a registered client on the quote; otherwise a
            // DomainLayerException is raised.
            if (orcamento.Cliente == null || orcamento.ClienteNaoCadastrado) throw new DomainLayerException("Não existe um cliente para o orcamento.");
            var registroPerdaTransformado = orcamento.Transform<RegistrarPerdaCotacaoContract>();
            if (registroPerdaTransformado == null) return null;

            // Product code, description, quantity and sale price are prefilled from the matching
            // current item only when exactly one item is selected; otherwise they keep the values
            // Transform set.
            if (itenSelecionados.Count == 1 && orcamento.ObterListaItensAtualizada().Any())
            {
                var itenDaLista = orcamento.ObterListaItensAtualizada().FirstOrDefault(i => i.Identificador == itenSelecionados.FirstOrDefault());

                if (itenDaLista != null)
                {
                    registroPerdaTransformado.CodigoProduto = itenDaLista.Produto.CodigoProduto;
                    registroPerdaTransformado.DescricaoProduto = itenDaLista.DescricaoProduto;
                    registroPerdaTransformado.Quantidade = itenDaLista.Quantidade;
                    registroPerdaTransformado.PrecoVenda = itenDaLista.PrecoProduto;
                }
            }

            if (registroPerdaTransformado.PerdaCotacao == null)
                registroPerdaTransformado.PerdaCotacao = new List<PerdaCotacaoContract>();
            // A quote whose number is null or 0 lists its in-memory losses, while a numbered quote
            // reads the losses stored for that order number. Either path may yield null.
            registroPerdaTransformado.PerdaCotacao = orcamento.Numero.GetValueOrDefault() == 0 ? orcamento.PerdasCotacao?.TransformList<PerdaCotacaoContract>() : DomainBaseRepository<Entidades.Venda.Orcamento.PerdaCotacao, IPerdaCotacaoRepository>.Repository.ListarPorPedido(orcamento.Numero.Value)?.TransformList<PerdaCotacaoContract>();

            return registroPerdaTransformado;
        }
    }
}
