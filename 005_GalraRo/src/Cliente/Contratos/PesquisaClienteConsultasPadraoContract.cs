/*
 * Standard search contract extended with a client code, a reference date and consultation and
 * person-type strings.
 */
using System;
using GalraRo.Comum.Contratos;

namespace GalraRo.Cliente.Contratos
{
    public class PesquisaClienteConsultasPadraoContract : PesquisaPadraoContract
    {
        #region Properties

        /// <summary>
        /// O código do cliente
        /// </summary>
        public int CodigoCliente { get; set; }

        /// <summary>
        /// Non-nullable, so an unset date arrives as DateTime.MinValue rather than null.
        /// </summary>
        public DateTime DataReferencia { get; set; }

        public string TipoConsulta { get; set; }

        public string TipoPessoa { get; set; }

        #endregion Properties
    }
}
