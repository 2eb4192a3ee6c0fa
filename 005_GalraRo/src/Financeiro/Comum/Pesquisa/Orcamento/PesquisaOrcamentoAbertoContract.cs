/*
 * Filter for open budgets by branch code, date range, code and a resale flag. Dates are
 * non-nullable, so an unset date is DateTime.MinValue.
 */
using GalraRo.Comum.Contratos;
using System;

namespace GalraRo.Financeiro.Comum.Pesquisa.Orcamento
{
    public class PesquisaOrcamentoAbertoContract : PesquisaPadraoContract
    {
        public string CodigoFilial { get; set; }

        public DateTime DataInicial { get; set; }

        public DateTime DataFinal { get; set; }

        public int Codigo { get; set; }

        public bool Revenda { get; set; }
    }
}
