/*
 * Outgoing invoice item for the integration whose Map paths rename its sources: Id becomes
 * CodigoItem and ReservaLotes becomes Lotes, and CodProduto, Produto.Referencia, PesoUnitario and
 * ItemPedido.TipoEntrega are mapped too.
 */
using System.Collections.Generic;
using GalraRo.Core;
using GalraRo.Core.Reflection;

namespace GalraRo.Domain.Orcamento.Contracts.Integracao
{
    public partial class ItemNotaFiscalSaidaIntegracaoContract : ContractBase
    {
        [Map("Id")]
        public int CodigoItem { get; set; }
        [Map("CodProduto")]
        public string CodigoProduto { get; set; }
        [Map("Produto.Referencia")]
        public string ReferenciaProduto { get; set; }
        /// <summary>
        /// Preco, Quantidade and NumeroCarga carry no Map attribute and keep their own names.
        /// </summary>
        public double Preco { get; set; }
        public double Quantidade { get; set; }
        [Map("PesoUnitario")]
        public double Peso { get; set; }
        [Map("ItemPedido.TipoEntrega")]
        public string TipoEntrega { get; set; }
        [Map("ReservaLotes")]
        public IList<LoteItemIntegracaoContract> Lotes { get; set; }
        public int NumeroCarga { get; set; }
    }
}
