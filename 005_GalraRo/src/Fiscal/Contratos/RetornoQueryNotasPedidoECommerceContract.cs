using System;
using GalraRo.Core;
using GalraRo.Core.Reflection;

namespace GalraRo.Fiscal.Contratos
{
    /// <summary>
    /// One row of the query of an e-commerce order's sale notes: the note's header fields repeated
    /// on each of its item rows. The note's order number is read as NumeroOrdem.
    /// </summary>
    public class RetornoQueryNotasPedidoECommerceContract : ContractBase
    {
        public int? NumPed { get; set; }
        public int? OidPlataforma { get; set; }
        [Map("NumeroOrdem")]
        public int NumeroOrdemNotaSaida { get; set; }
        public string NumeroNota { get; set; }
        public string Serie { get; set; }
        public decimal? ValorContabil { get; set; }
        public DateTime? DataEmissao { get; set; }
        public string ChaveDeAcessoNFe { get; set; }
        public string ProdutoSkuCodigo { get; set; }
        public decimal? Preco { get; set; }
        public decimal? Quantidade { get; set; }
        public string CNPJFilial { get; set; }
        public DateTime? DataHoraEmissao { get; set; }
        public string CodPro { get; set; }
        public int OidFilial { get; set; }
        public string URLRastreamento { get; set; }
        public int? NumeroOrdemNotaECommerce { get; set; }
        public string CfoNotaSaida { get; set; }
        public int? ValorEnviaCodigoRastreio { get; set; }
        public string CfoItemNotaSaida { get; set; }
        public int? IdItemNf { get; set; }
        public string ProdutoCodigo { get; set; }
        public bool? ProdutoNaoTemVariacao { get; set; }
    }
}
