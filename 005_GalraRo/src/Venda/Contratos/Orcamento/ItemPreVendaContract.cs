/*
 * One pre-sale item with its product and quantity; TipoEntregaDefinido is mapped from a member
 * named TipoEntrega.
 */
using GalraRo.Core;
using GalraRo.Core.Reflection;

namespace GalraRo.Venda.Contratos.Orcamento
{
    public class ItemPreVendaContract : ContractBase
    {
        public int IdPreVenda { get; set; }
        public string Codigo { get; set; }
        public string CodigoProduto { get; set; }
        public double Quantidade { get; set; }
        [Map("TipoEntrega")]
        public string TipoEntregaDefinido { get; set; }
    }
}
