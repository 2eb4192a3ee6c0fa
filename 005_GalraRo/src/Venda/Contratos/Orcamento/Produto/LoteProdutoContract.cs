using System;
using GalraRo.Core;

namespace GalraRo.Venda.Contratos.Orcamento.Produto
{
    /// <summary>
    /// A product lot to reserve for a quotation item, and the lot as the printout lists it.
    /// </summary>
    public class LoteProdutoContract : ContractBase
    {
        public int Codigo { get; set; }
        public int CodigoObjetoItemOrcamento { get; set; }
        public double QuantidadeReservar { get; set; }
        public string Nome { get; set; }
        public string LoteInterno { get; set; }
        public DateTime? DataFabricacao { get; set; }
        public DateTime? Validade { get; set; }
        public string DataLote { get; set; }
        public string NomeBitola { get; set; }
        public string NomeTonalidade { get; set; }
    }
}
