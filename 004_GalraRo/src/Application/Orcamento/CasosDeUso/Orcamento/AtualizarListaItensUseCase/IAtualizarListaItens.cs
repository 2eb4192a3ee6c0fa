/*
 * Declares the item-list update use case. It receives IAtualizarAlertasEntregaPendente together
 * with the two collaborators that contract's Executar takes, IObterParametro and
 * IListarPendentesEntregaPorClienteProdutos. An implementation can therefore call it with objects
 * from its own arguments. Here the session comes before the collaborators.
 */
using GalraRo.Application.Orcamento.CasosDeUso.ItemPedido.ListarPendentesEntregaPorClienteProdutosUseCase;
using GalraRo.Application.Orcamento.CasosDeUso.Orcamento.AtualizarAlertasEntregaPendenteUseCase;
using GalraRo.Application.Orcamento.CasosDeUso.Parametro.ObterParametroUseCase;
using GalraRo.Core;
using NHibernate;

namespace GalraRo.Application.Orcamento.CasosDeUso.Orcamento.AtualizarListaItensUseCase
{
    [ObjectMap("AtualizarListaItens")]
    public interface IAtualizarListaItens
    {
        ResultadoOperacao<AtualizarListaItensOutput> Executar(AtualizarListaItensInput input, ISession session, IAtualizarAlertasEntregaPendente atualizarAlertasEntregaPendente, IObterParametro obterParametro, IListarPendentesEntregaPorClienteProdutos listarPendentesEntregaPorClienteProdutos);
    }
}
