using System;
using GalraRo.Core;

namespace GalraRo.Comum.Contratos
{
    /// <summary>
    /// One item of a client's purchases with the lot reserved and the lot delivered; the lot
    /// columns come from outer joins, so their numbers may be null.
    /// </summary>
    public class ItemPedidoContract : ContractBase
    {
        public DateTime DataVenda { get; set; }
        public int NumeroPedido { get; set; }
        public string NomeVendedor { get; set; }
        public double Quantidade { get; set; }
        public string ReferenciaProduto { get; set; }
        public string CodigoProduto { get; set; }
        public string DescricaoProduto { get; set; }
        public double Preco { get; set; }
        public string LoteReserva { get; set; }
        public double? QuantidadeReservaLote { get; set; }
        public string NomeBitolaReserva { get; set; }
        public string NomeTonaliadeReserva { get; set; }
        public double? QuantidadeItemReservaLote { get; set; }
        public string LoteSaida { get; set; }
        public double? QuantidadeSaidaLote { get; set; }
        public int? ControleValidadeLote { get; set; }
        public string NomeBitolaSaida { get; set; }
        public string NomeTonaliadeSaida { get; set; }
        public DateTime? ValidadeLote { get; set; }
        public decimal? QtdeItemSaidaLote { get; set; }
    }
}
