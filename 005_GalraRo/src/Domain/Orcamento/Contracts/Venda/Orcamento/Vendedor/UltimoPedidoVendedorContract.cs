/*
 * Last order of a seller: its number and operation type.
 */
using GalraRo.Comum;
using GalraRo.Core;
using GalraRo.Core.Reflection;
using GalraRo.Venda;

namespace GalraRo.Domain.Orcamento.Contracts.Venda.Orcamento.Vendedor
{
    public class UltimoPedidoVendedorContract : ContractBase
    {
        public int Numero { get; set; }

        /// <summary>
        /// Map pairs this string with the nested path TipoOperacao.HierarquiaNumero.
        /// </summary>
        [Map("TipoOperacao.HierarquiaNumero")]
        public string TipoOperacao { get; set; }
    }
}
