/*
 * Alert data for an invoice. Unlike the NotaFiscalAlerta entity, OidContaPagar is a string here
 * and Valor is a double.
 */
using GalraRo.Core;

namespace GalraRo.Financeiro.Comum.Contratos.AutorizacaoContasPagar
{
    public class NotaFiscalAlertaContract
    {
        public string OidContaPagar { get; set; }

        public string Codigo { get; set; }

        public string Email { get; set; }

        public string Fornecedor { get; set; }

        public double Valor { get; set; }

        public string Vencimento { get; set; }
    }
}
