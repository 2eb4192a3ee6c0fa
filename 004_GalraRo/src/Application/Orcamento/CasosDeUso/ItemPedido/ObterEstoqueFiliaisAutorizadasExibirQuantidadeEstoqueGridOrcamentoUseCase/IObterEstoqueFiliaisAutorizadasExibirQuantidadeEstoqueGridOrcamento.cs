/*
 * Declares a stock query use case that takes
 * IObterFiliaisAutorizadasExibirQuantidadeEstoqueGridOrcamento from the Pedido namespace as an
 * argument, alongside the session. The query and that lookup are separate contracts, and the
 * caller composes them.
 */
using GalraRo.Application.Orcamento.CasosDeUso.Pedido.ObterFiliaisAutorizadasExibirQuantidadeEstoqueGridOrcamentoUseCase;
using GalraRo.Core;
using NHibernate;

namespace GalraRo.Application.Orcamento.CasosDeUso.ItemPedido.ObterEstoqueFiliaisAutorizadasExibirQuantidadeEstoqueGridOrcamentoUseCase
{
    [ObjectMap("ObterEstoqueFiliaisAutorizadasExibirQuantidadeEstoqueGridOrcamento")]
    public interface IObterEstoqueFiliaisAutorizadasExibirQuantidadeEstoqueGridOrcamento
    {
        ResultadoOperacao<ObterEstoqueFiliaisAutorizadasExibirQuantidadeEstoqueGridOrcamentoOutput> Executar(ObterEstoqueFiliaisAutorizadasExibirQuantidadeEstoqueGridOrcamentoInput input, IObterFiliaisAutorizadasExibirQuantidadeEstoqueGridOrcamento obterFiliaisAutorizadasExibirQuantidadeEstoqueGridOrcamento, ISession session);
    }
}
