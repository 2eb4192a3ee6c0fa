using GalraRo.Core;


namespace GalraRo.Produto.Contratos.Lote
{
    /// <summary>
    /// Overall sums of the lot quantities, which may cover more than one page.
    /// </summary>
    public class TotaisLotesProdutoConsultaContract : GalraRo.Core.ContractBase
    {
        /// <summary>
        /// Soma de Quantidade Bloqueada para Venda
        /// </summary>
        public double QuantidadeBloqueadoVenda { get; set; }

        /// <summary>
        /// Soma de Quantidade Disponivel para Venda
        /// </summary>
        public double QuantidadeDisponivelVenda { get; set; }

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
