/*
 * Standard customer-query filter that adds customer code, query type, person type and a reference
 * date to PesquisaPadraoContract. An unset date stays DateTime.MinValue.
 */
using GalraRo.Comum.Contratos;
using System;

namespace GalraRo.Financeiro.Comum.Pesquisa.Cliente
{
    public class PesquisaClienteConsultasPadraoContract : PesquisaPadraoContract
    {
        public int CodigoCliente { get; set; }

        public string TipoConsulta { get; set; }

        public string TipoPessoa { get; set; }

        public DateTime DataReferencia { get; set; }
    }
}
