using GalraRo.Core;
using GalraRo.Data.Pagging;


namespace GalraRo.Produto.Contratos.Lote
{
    /// <summary>
    /// One page of reserved lots with page sums, including box counts. Totais holds the overall
    /// figures.
    /// </summary>
    public class ListarLotesReservadosProdutoContract : GalraRo.Core.ContractBase
    {
        /// <summary>
        /// Página dos Lotes do Produto
        /// </summary>
        public PageMessage<LoteReservadoProdutoConsultaContract> Lotes { get; set; }
        /// <summary>
        /// Soma Página do Total em Caixas da Quantidade Reservada dos Lote
        /// </summary>
        public double QuantidadeCaixasReservaLotePagina { get; set; }

        /// <summary>
        /// Soma Página do Total em Caixas da Quantidade de Saida do Lote
        /// </summary>
        public double QuantidadeCaixasSaidaLotePagina { get; set; }

        /// <summary>
        /// Soma Página dos Lotes do Produto
        /// </summary>
        public double QuantidadeLotesPagina { get; set; }

        /// <summary>
        /// Soma Página de Quantidade Reservada dos Lotes
        /// </summary>
        public double QuantidadeReservaLotePagina { get; set; }

        /// <summary>
        /// Soma Página de Quantidade de Saída dos Lotes
        /// </summary>
        public double QuantidadeSaidaLotePagina { get; set; }

        /// <summary>
        /// Totais de Quantidades da Página dos Lotes do Produto
        /// </summary>
        public TotaisLotesReservadosProdutoConsultaContract Totais { get; set; }
    }

}
