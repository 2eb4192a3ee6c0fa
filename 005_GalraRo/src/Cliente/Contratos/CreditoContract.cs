/*
 * One credit document offered to a client, with its total, available and used amounts, due date,
 * number, series and selection and print flags.
 */
namespace GalraRo.Cliente.Contratos
{
    using Core;
    using System;

    public class CreditoContract : ContractBase
    {
        #region Properties

        public int Codigo { get; set; }
        public decimal CreditoDisponivel { get; set; }
        public decimal CreditoTotal { get; set; }
        /// <summary>
        /// Nullable, unlike CreditoTotal and CreditoDisponivel, so "nothing used yet" can be told
        /// apart from zero.
        /// </summary>
        public decimal? CreditoUtilizado { get; set; }
        public DateTime DataVencimento { get; set; }
        public string Numero { get; set; }
        public string Serie { get; set; }
        public int? NumeroVias { get; set; }
        public bool Selecionado { get; set; }
        public string TipoLiberacao { get; set; }
        public bool VencidoParaImpressao { get; set; }
        public string FormaDePagar { get; set; }
        public string Formula { get; set; }

        #endregion Properties
    }
}
