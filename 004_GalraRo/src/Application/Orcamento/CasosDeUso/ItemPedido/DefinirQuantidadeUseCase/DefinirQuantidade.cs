/*
 * Sets an item's quantity both on the local ItemOrcamento entity and on the dynamic instance
 * reached through InvokeContext, then recomputes the Orcamento totals. A missing quantity raises a
 * DomainLayerException, and the catch turns it into an unknown-error result like any other
 * failure. Inside one InvokeContext the item is found by identifier, its quantity is written and
 * VendaSobEncomenda is read back. The totals are then recalculated through the injected use cases
 * with the caller's session.
 */
using GalraRo.Application.Orcamento.CasosDeUso.Orcamento.AdicionarTotaisOrcamentoUseCase;
using GalraRo.Application.Orcamento.CasosDeUso.Orcamento.CalcularTotaisSolicitadosTotaisPendentesUseCase;
using GalraRo.Application.Orcamento.CasosDeUso.Parametro.ObterParametroUseCase;
using GalraRo.Core;
using GalraRo.Core.Exceptions;
using GalraRo.Integracao.Fenix;
using NHibernate;
using System;

namespace GalraRo.Application.Orcamento.CasosDeUso.ItemPedido.DefinirQuantidadeUseCase
{
    public class DefinirQuantidade : IDefinirQuantidade
    {
        public ResultadoOperacao<DefinirQuantidadeOutput> Executar(
            DefinirQuantidadeInput input,
            IAtualizarTotaisOrcamento atualizarTotaisOrcamento,
            ICalcularTotaisSolicitadosTotaisPendentes calcularTotaisSolicitadosTotaisPendentes,
            IObterParametro obterParametro,
            ISession session)
        {
            try
            {
                if (!input.Quantidade.HasValue)
                {
                    throw new DomainLayerException("O valor do campo \"Quantidade\" é inválido.");
                }

                // The entity is changed before any context call, so it keeps the new quantity even
                // when a later step fails and an error result is returned.
                input.ItemOrcamento.Quantidade = input.Quantidade.Value;

                using (var context = new InvokeContext(FenixSession.GetCurrent(true), input.Orcamento.DynamicInstance))
                {
                    object item = context.Read(i => i.ObterPorId(input.ItemOrcamento.Identificador), i => i.oItens);
                    context.CallWithouException(i => i.nQuantidade = input.Quantidade, i => item);
                    // VendaSobEncomenda is true only when ObterEncomenda returns more than zero,
                    // e.g. 2 gives true and 0 gives false.
                    input.ItemOrcamento.VendaSobEncomenda = context.CallWithouException(i => i.ObterEncomenda() > 0, i => item);

                    // The recalculated Orcamento replaces input.Orcamento, so the output carries
                    // the new totals; this runs while the context is still open.
                    input.Orcamento = atualizarTotaisOrcamento.Executar(new AtualizarTotaisOrcamentoInput { Orcamento = input.Orcamento }, calcularTotaisSolicitadosTotaisPendentes, obterParametro, session).ResultadoSeguro(true, true).Orcamento;
                }

                return ResultadoOperacao<DefinirQuantidadeOutput>.Sucesso(new DefinirQuantidadeOutput()
                {
                    ItemOrcamento = input.ItemOrcamento,
                    Orcamento = input.Orcamento
                });
            }
            catch (Exception ex)
            {
                // Every exception, the missing-quantity one included, becomes an ErroDesconhecido
                // result instead of propagating.
                return ResultadoOperacao<DefinirQuantidadeOutput>.ErroDesconhecido(ex);
            }
        }
    }
}
