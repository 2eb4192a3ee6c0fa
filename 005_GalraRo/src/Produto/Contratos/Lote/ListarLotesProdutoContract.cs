using GalraRo.Core;
using GalraRo.Data.Pagging;


namespace GalraRo.Produto.Contratos.Lote
{
    /// <summary>
    /// One page of lots with sums over that page. Totais holds the overall totals, so page sums and
    /// Totais can differ.
    /// </summary>
    public class ListarLotesProdutoContract : GalraRo.Core.ContractBase
    {
        /// <summary>
        /// Página dos Lotes do Produto
        /// </summary>
        public PageMessage<LoteProdutoConsultaContract> Lotes { get; set; }

        /// <summary>
        /// Soma Página da Quantidade Bloqueada para Venda
        /// </summary>
        public double QuantidadeBloqueadoVendaPagina { get; set; }

		/// <summary>
        /// Soma Página de Quantidade Disponivel para Venda
        /// </summary>
        public double QuantidadeDisponivelVendaPagina { get; set; }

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
        public TotaisLotesProdutoConsultaContract Totais { get; set; }
    }
}
