namespace GalraRo.Venda.Contratos.Orcamento.Transporte
{
    using GalraRo.Core;

    /// <summary>
    /// Delivery type applied to one item of a quote, with its load, quantity and total weight.
    /// </summary>
    public class TipoEntregaOrcamentoContract : ContractBase
    {
        /// <summary>
        /// Carga.
        /// </summary>
        public string Carga { get; set; }

        /// <summary>
        /// Código.
        /// </summary>
        public string Codigo { get; set; }

        /// <summary>
        /// O código do objeto item.
        /// </summary>
        public int CodigoObjetoItem { get; set; }

        /// <summary>
        /// Descrição.
        /// </summary>
        public string Descricao { get; set; }

        /// <summary>
        /// Descrição do tipo de entrega.
        /// </summary>
        public string DescricaoTipoEntrega { get; set; }

        /// <summary>
        /// Opção de entrega.
        /// </summary>
        public string OpcaoEntrega { get; set; }

        /// <summary>
        /// Peso total.
        /// </summary>
        public double PesoTotal { get; set; }

        /// <summary>
        /// Quantidade.
        /// </summary>
        public double Quantidade { get; set; }

        /// <summary>
        /// Código do tipo de entrega.
        /// </summary>
        public string TipoEntrega { get; set; }
    }
}
