namespace GalraRo.Venda.Contratos.Orcamento.Transporte
{
    using System;

    using GalraRo.Comum;
    using GalraRo.Core;
    using GalraRo.Core.Reflection;

    /// <summary>
    /// Delivery data shown for a quote. The client name falls back to "CONSUMIDOR FINAL" when
    /// absent, as in the quote summary. ExpedicaoExpressa is the current choice, while
    /// HabilitarExpedicaoExpressa controls whether that option is offered at all.
    /// </summary>
    public class EntregaContract : ContractBase
    {
        /// <summary>
        /// Código do CPD/CNPJ do cliente.
        /// </summary>
        [Map("Cliente.CpfCnpj")]
        public string CpfCnpjCliente { get; set; }

        /// <summary>
        /// Data marcada para entrega.
        /// </summary>
        public DateTime? DataMarcadaEntrega { get; set; }

        /// <summary>
        /// Data prevista para entrega.
        /// </summary>
        public DateTime? DataPrevisaoEntrega { get; set; }

        /// <summary>
        /// Indica se a entrega posterior foi marcada.
        /// </summary>
        public bool EntregaPosterior { get; set; }

        /// <summary>
        /// Identificador.
        /// </summary>
        public string IdentificadorOrcamento { get; set; }

        /// <summary>
        /// Nome do cliente.
        /// </summary>
        [Map("Cliente.Nome", DefaultValue = "CONSUMIDOR FINAL")]
        public string NomeCliente { get; set; }

        /// <summary>
        /// Turno de entrega definido.
        /// </summary>
        public TurnosEntrega? TurnoEntrega { get; set; }

        /// <summary>
        /// Indica se a entrega expressa foi marcada.
        /// </summary>
        public bool ExpedicaoExpressa { get; set; }

        /// <summary>
        /// Habilita a expedição expressa.
        /// </summary>
        public bool HabilitarExpedicaoExpressa { get; set; }
    }
}
