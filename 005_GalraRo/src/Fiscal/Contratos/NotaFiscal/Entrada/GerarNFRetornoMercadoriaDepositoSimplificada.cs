/*
 * Describes a request in three nested levels: the request names the branch and deposit, each item
 * names a product and quantity, and each item holds lots with their own quantities.
 */
using System.Collections.Generic;

namespace GalraRo.Fiscal.Contratos.NotaFiscal.Entrada
{
    public class GerarNFRetornoMercadoriaDepositoSimplificadaContract
    {
        public string TpoHierarquiaMascara { get; set; }
        public string CodigoFilial { get; set; }
        public string CodigoDeposito { get; set; }
        public List<GerarNFRetornoMercadoriaDepositoSimplificadaItemContract> Itens { get; set; }
    }

    public class GerarNFRetornoMercadoriaDepositoSimplificadaLoteContract
    {
        public string Lote { get; set; }
        public string DescricaoTonalidade { get; set; }
        public string DescricaoBitola { get; set; }
        /// <summary>
        /// Decimal, like the item quantity. Nothing here enforces that lot quantities add up to the
        /// item's.
        /// </summary>
        public decimal Quantidade { get; set; }
    }

    public class GerarNFRetornoMercadoriaDepositoSimplificadaItemContract
    {
        public string CodigoProduto { get; set; }
        public decimal Quantidade { get; set; }
        public string Unidade { get; set; }
        public List<GerarNFRetornoMercadoriaDepositoSimplificadaLoteContract> Lotes { get; set; }
    }
}
