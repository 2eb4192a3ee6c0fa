using GalraRo.Core;
using GalraRo.Data;
using GalraRo.Data.Pagging;
using GalraRo.Domain.Orcamento.Entities.Integracao;
using System.Collections.Generic;

namespace GalraRo.Repositorios.Integracao
{
    /// <summary>
    /// Routing control records are kept per order, shipment and item.
    /// </summary>
    [ObjectMap("ControleRoteirizadorPedidoRepository")]
    public interface IControleRoteirizadorPedidoRepository : IRepositoryBase<ControleRoteirizadorPedido>
	{
        /// <summary>
        /// Both the order number and the item id are required.
        /// </summary>
        ControleRoteirizadorPedido ObterPorPedidoItem(int numeroPedido, int idItemPedido);

        /// <summary>
        /// Leaving remessa as null returns every shipment of the order.
        /// </summary>
        IList<ControleRoteirizadorPedido> ObterListaPorPedidoRemessa(int numeroPedido, int? remessa = default(int?));

        /// <summary>
        /// Método usado para obter um registro do controle roteirizador do pedido pelo o pedido, remessa e número de romaneio do roteirizador informado.
        /// </summary>
        /// <param name="numeroPedido">Número do pedido a ser pesquisado</param>
        /// <param name="remessa">Remessa que deseja obter o controle</param>
        /// <param name="numeroRomaneioRoteirizador">Número do romaneio do roteirizador a ser obtida pelo serviço</param>
        /// <returns>Registro do controle roteirizador pedido encontrado pelos parâmetros informados</returns>
        ControleRoteirizadorPedido ObterPorPedidoRemessaRomaneio(int numeroPedido, int remessa, int numeroRomaneioRoteirizador);

        /// <summary>
        /// Records are matched by route-list id. The next method matches by number instead.
        /// </summary>
        IList<ControleRoteirizadorPedido> ObterListaPorIdRomaneioRoteirizador(int idRomaneioRoteirizador);

        /// <summary>
        /// Every nullable filter may be null, which drops that criterion. Paging is always
        /// required.
        /// </summary>
        PageMessage<ControleRoteirizadorPedido> Obter(int? numeroPedido, int? remessa, int? idItemPedido, int? oidStatus, System.DateTime? dataInicial, System.DateTime? dataFinal, int numeroPagina, int tamanhoPagina);
	}
}
