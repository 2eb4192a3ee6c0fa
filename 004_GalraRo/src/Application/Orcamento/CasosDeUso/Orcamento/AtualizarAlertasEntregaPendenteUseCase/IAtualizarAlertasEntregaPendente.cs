/*
 * Declares the pending-delivery alerts use case. It receives the
 * IListarPendentesEntregaPorClienteProdutos query and IObterParametro as arguments and returns
 * AtualizarAlertasEntregaPendenteOutput inside ResultadoOperacao. IAtualizarListaItens takes this
 * contract as one of its collaborators.
 */
using GalraRo.Application.Orcamento.CasosDeUso.ItemPedido.ListarPendentesEntregaPorClienteProdutosUseCase;
using GalraRo.Application.Orcamento.CasosDeUso.Parametro.ObterParametroUseCase;
using GalraRo.Core;
using NHibernate;

namespace GalraRo.Application.Orcamento.CasosDeUso.Orcamento.AtualizarAlertasEntregaPendenteUseCase
{
    [ObjectMap("AtualizarAlertasEntregaPendente")]
    public interface IAtualizarAlertasEntregaPendente
    {
        ResultadoOperacao<AtualizarAlertasEntregaPendenteOutput> Executar(AtualizarAlertasEntregaPendenteInput input, IObterParametro obterParametro, IListarPendentesEntregaPorClienteProdutos listarPendentesEntregaPorClienteProdutos, ISession session);
    }
}
