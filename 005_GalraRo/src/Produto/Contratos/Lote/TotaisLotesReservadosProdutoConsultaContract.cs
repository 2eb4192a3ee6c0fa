using GalraRo.Core;


namespace GalraRo.Produto.Contratos.Lote
{
    /// <summary>
    /// Overall sums for reserved lots, in units and in boxes.
    /// </summary>
    public class TotaisLotesReservadosProdutoConsultaContract : GalraRo.Core.ContractBase
    {
        /// <summary>
        /// Sum of boxes reserved, built from the per-lot CaixasReservado values.
        /// </summary>
        public double QuantidadeCaixasReservaLote { get; set; }

        public double QuantidadeCaixasSaidaLote { get; set; }

        /// <summary>
        /// Soma de Quantidade de Lotes
        /// </summary>
        public double QuantidadeLotes { get; set; }

        /// <summary>
        /// Soma de Quantidade Reservada dos Lotes
        /// </summary>
        public double QuantidadeReservaLote { get; set; }

        /// <summary>
        /// Soma de Quantidade de Saída dos Lotes
        /// </summary>
        public double QuantidadeSaidaLote { get; set; }
    }
}
