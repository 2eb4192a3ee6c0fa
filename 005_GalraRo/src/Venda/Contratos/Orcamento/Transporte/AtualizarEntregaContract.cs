namespace GalraRo.Venda.Contratos.Orcamento.Transporte
{
    using System;

    using GalraRo.Comum;
    using GalraRo.Core;

    /// <summary>
    /// Delivery changes for one quote, identified by IdentificadorOrcamento. TurnoEntrega and both
    /// delivery dates are nullable; null leaves them unset. ExpedicaoExpressa records whether the
    /// express delivery request has already been made.
    /// </summary>
    public class AtualizarEntregaContract : ContractBase
    {
        /// <summary>
        /// Data marcada para entrega.
        /// </summary>
        public DateTime? DataMarcadaEntrega { get; set; }

        /// <summary>
        /// Data previsão para entrega.
        /// </summary>
        public DateTime? DataPrevisaoEntrega { get; set; }

        /// <summary>
        /// Indica se o orçamento é com ou sem entrga posterior. 
        /// </summary>
        public bool EntregaPosterior { get; set; }

        /// <summary>
        /// Id do orçamento.
        /// </summary>
        public string IdentificadorOrcamento { get; set; }

        /// <summary>
        /// Turno da entrega.
        /// </summary>
        public TurnosEntrega? TurnoEntrega { get; set; }

        /// <summary>
        /// Indica se a requisição entrega expressa já foi realizada.
        /// </summary>
        public bool ExpedicaoExpressa { get; set; }
    }
}
