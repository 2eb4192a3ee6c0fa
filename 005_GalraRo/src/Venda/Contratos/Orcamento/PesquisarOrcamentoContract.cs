/*
 * Quote search filter built on ContractBase rather than PesquisaPadraoContract. Customer, branch,
 * number, situation and seller are all strings, and only the date range is typed.
 */
using System;
using GalraRo.Core;

namespace GalraRo.Venda.Contratos.Orcamento
{
    public class PesquisarOrcamentoContract : ContractBase
    {
        public string Cliente { get; set; }
        public DateTime DataFinal { get; set; }
        public DateTime DataInicial { get; set; }
        public string Filial { get; set; }
        public string Numero { get; set; }
        public string Situacao { get; set; }
        public string Vendedor { get; set; }
    }
}
