/*
 * Search filters for listing service records, extending the standard search contract with optional
 * client, salesperson, date and ordering criteria.
 */
namespace GalraRo.Cliente.Contratos.Atendimento
{
    using Comum.Contratos;
    using System;

    public class FiltrosListarAtendimentoContract : PesquisaPadraoContract
    {
        #region Properties

        public int? CodigoCliente { get; set; }

        public string CodigoVendedor { get; set; }

        /// <summary>
        /// Two independent date ranges are offered: one on the record date and one on the
        /// next-contact date; each bound is optional.
        /// </summary>
        public DateTime? DataFinal { get; set; }

        public DateTime? DataFinalProximoContato { get; set; }

        public DateTime? DataInicial { get; set; }

        public DateTime? DataInicialProximoContato { get; set; }

        public OrdenacaoAtendimento? Ordenacao { get; set; }

        /// <summary>
        /// A plain bool that defaults to false, so unread-only filtering is off unless set.
        /// </summary>
        public bool SomenteNaoLidos { get; set; }

        #endregion
    }
}
