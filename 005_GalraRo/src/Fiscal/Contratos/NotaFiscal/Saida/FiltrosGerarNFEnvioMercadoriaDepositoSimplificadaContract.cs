/*
 * Carries the filters for generating a simplified deposit shipment invoice. It has the same
 * header, item and lot nesting as the return request but uses IList and contract base types. The
 * Lote class keeps lowercase property names, which Json.NET writes as they stand.
 */
using GalraRo.Comum;
using GalraRo.Core;
using GalraRo.Core.Enums;
using GalraRo.Core.Reflection;
using System.Collections.Generic;

namespace GalraRo.Fiscal.Contratos.NotaFiscal.Saida
{
    public class FiltrosGerarNFEnvioMercadoriaDepositoSimplificadaContract : ContractBase
    {
        public string TpoHierarquiaMascara { get; set; }
        public string CodigoFilial { get; set; }
        public string CodigoDeposito { get; set; }
        public IList<ItemNFEnvioMercadoriaDepositoSimplificadaContract> Itens { get; set; }
    }

    public class ItemNFEnvioMercadoriaDepositoSimplificadaContract : ContractBase
    {
        public string CodigoProduto { get; set; }
        public decimal Quantidade { get; set; }
        public string Unidade { get; set; }
        /// <summary>
        /// Named Lote in the singular although it holds a list of lots.
        /// </summary>
        public IList<Lote> Lote { get; set; }
    }

    /// <summary>
    /// Unlike the other lot classes here, its members are lowercase and it does not derive from
    /// ContractBase.
    /// </summary>
    public class Lote
    {
        public string lote { get; set; }
        public string descrTonalidade { get; set; }
        public string descrBitola { get; set; }
        public decimal quantidade { get; set; }
    }
}
