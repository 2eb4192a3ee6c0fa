/*
 * Input for creating or updating a service record, with codes pointing at its activity, reason,
 * client and salesperson.
 */
namespace GalraRo.Cliente.Contratos.Atendimento
{
    using System;

    public class SalvarAtendimentoContract : Core.ContractBase
    {
        #region Properties

        /// <summary>
        /// Nullable, so a record can be sent without a code.
        /// </summary>
        public int? Codigo { get; set; }

        public string CodigoAtividade { get; set; }

        /// <summary>
        /// Non-nullable, so an unset client arrives as 0 rather than null.
        /// </summary>
        public int CodigoCliente { get; set; }

        public string CodigoMotivo { get; set; }

        public string CodigoVendedor { get; set; }

        public string Contato { get; set; }

        public DateTime? DataProximoContato { get; set; }

        public int? NumeroPedido { get; set; }

        public string Telefone { get; set; }

        public string Texto { get; set; }

        #endregion
    }
}
