/*
 * Seller data contract derived from ContractBase. Some properties carry Map attributes that name
 * dotted paths, such as "Pessoa.Codigo".
 */
using GalraRo.Core;
using GalraRo.Core.Reflection;

namespace GalraRo.Vendedor.Contratos
{
    public class VendedorBaseContract : ContractBase
    {
        public string Codigo {get;set;}
        [Map("Filial.Codigo")]
        public string CodigoFilial { get; set; }
        public string CodigoVendedor { get; set; }
        public string Nome { get; set; }
        [Map("Pessoa.Codigo")]
        public int Oid { get; set; }
        public int? OidUsuarioAssociado { get; set; }
        /// <summary>
        /// The property name differs from the name given in its Map attribute.
        /// </summary>
        [Map("UltimoNumeroPedido")]
        public int? UltimoPedido { get; set; }
        public bool GerenciaOutrosVendedores { get; set; }
        public string Codger { get; set; }
    }
}
