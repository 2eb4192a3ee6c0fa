/*
 * Declares the lookup that several stock and item-list use cases receive as an argument. It needs
 * only its input and the session.
 */
using GalraRo.Core;
using NHibernate;

namespace GalraRo.Application.Orcamento.CasosDeUso.Pedido.ObterFiliaisAutorizadasExibirQuantidadeEstoqueGridOrcamentoUseCase
{
    [ObjectMap("ObterFiliaisAutorizadasExibirQuantidadeEstoqueGridOrcamento")]
    public interface IObterFiliaisAutorizadasExibirQuantidadeEstoqueGridOrcamento
    {
        ResultadoOperacao<ObterFiliaisAutorizadasExibirQuantidadeEstoqueGridOrcamentoOutput> Executar(ObterFiliaisAutorizadasExibirQuantidadeEstoqueGridOrcamentoInput input, ISession session);
    }
}
