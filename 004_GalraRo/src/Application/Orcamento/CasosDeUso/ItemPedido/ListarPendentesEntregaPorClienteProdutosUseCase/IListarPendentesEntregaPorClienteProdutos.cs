/*
 * Declares a listing use case that takes its input and an NHibernate session and returns the
 * listing output inside ResultadoOperacao.
 */
using GalraRo.Core;
using NHibernate;

namespace GalraRo.Application.Orcamento.CasosDeUso.ItemPedido.ListarPendentesEntregaPorClienteProdutosUseCase
{
    [ObjectMap("ListarPendentesEntregaPorClienteProdutos")]
    public interface IListarPendentesEntregaPorClienteProdutos
    {
        ResultadoOperacao<ListarPendentesEntregaPorClienteProdutosOutput> Executar(ListarPendentesEntregaPorClienteProdutosInput input, ISession session);
    }
}
