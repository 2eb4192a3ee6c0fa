using GalraRo.Comum.Contratos;
using GalraRo.Core;
using GalraRo.Data.Pagging;

namespace GalraRo.Venda.Contratos.Orcamento
{
    /// <summary>
    /// The client's open orders found when a quotation takes the client, and whether the salesperson
    /// must give a password to go on.
    /// </summary>
    public class ValidarOrcamentosClienteEmAbertoContract : ContractBase
    {
        public bool ExigirSenha { get; set; }
        public ListarPedidosEmAbertoContract Filtros { get; set; }
        public PageMessage<PedidoEmAbertoContract> Pedidos { get; set; }
    }
}
