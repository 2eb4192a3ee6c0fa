namespace GalraRo.Venda.Contratos.Orcamento.Transporte
{
    using GalraRo.Core;

    /// <summary>
    /// One freight option, with its load, delivery type, total weight, ticket and value.
    /// </summary>
    public class FreteContract : ContractBase
    {
        /// <summary>
        /// Carga.
        /// </summary>
        public string Carga { get; set; }

        /// <summary>
        /// Descrição do tipo de entrega.
        /// </summary>
        public string DescricaoTipoEntrega { get; set; }

        /// <summary>
        /// Peso total.
        /// </summary>
        public double PesoTotal { get; set; }

        /// <summary>
        /// Ticket.
        /// </summary>
        public string Ticket { get; set; }

        /// <summary>
        /// Código do tipo de entrega.
        /// </summary>
        public string TipoEntrega { get; set; }

        /// <summary>
        /// Valor do frete.
        /// </summary>
        public double Valor { get; set; }
    }
}
