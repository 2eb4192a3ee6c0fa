using System;

namespace GalraRo.Comum.Contratos
{
    /// <summary>
    /// Filters of the client's open orders.
    /// </summary>
    public class ListarPedidosEmAbertoContract : PesquisaPadraoContract
    {
        public int CodigoCliente { get; set; }
        public string CodigoFilial { get; set; }
        public DateTime? DataInicial { get; set; }
        public DateTime? DataFinal { get; set; }
    }
}
