/*
 * Declares the quantity-setting use case for an order item. Besides the NHibernate session, its
 * Executar receives the totals updater, the requested and pending totals calculator and the
 * parameter reader as arguments, so the caller supplies every collaborator on each call.
 */
using GalraRo.Application.Orcamento.CasosDeUso.Orcamento.AdicionarTotaisOrcamentoUseCase;
using GalraRo.Application.Orcamento.CasosDeUso.Orcamento.CalcularTotaisSolicitadosTotaisPendentesUseCase;
using GalraRo.Application.Orcamento.CasosDeUso.Parametro.ObterParametroUseCase;
using GalraRo.Core;
using NHibernate;

namespace GalraRo.Application.Orcamento.CasosDeUso.ItemPedido.DefinirQuantidadeUseCase
{
    [ObjectMap("DefinirQuantidade")]
    public interface IDefinirQuantidade
    {
        ResultadoOperacao<DefinirQuantidadeOutput> Executar(DefinirQuantidadeInput input, IAtualizarTotaisOrcamento atualizarTotaisOrcamento, ICalcularTotaisSolicitadosTotaisPendentes calcularTotaisSolicitadosTotaisPendentes, IObterParametro obterParametro, ISession session);
    }
}
