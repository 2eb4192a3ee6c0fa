/*
 * One invoice row: arrival date, code, cost, issue date, supplier, series and type are strings.
 * Only Oid is an int, and Valor is a double.
 */
namespace GalraRo.Financeiro.Comum.Contratos.AutorizacaoContasPagar
{
    public class NotaFiscalContract
    {
        public string Chegada { get; set; }

        public string Codigo { get; set; }

        public string Custo { get; set; }

        public string Emissao { get; set; }

        public string Fornecedor { get; set; }

        public int Oid { get; set; }

        public string Serie { get; set; }

        public string Tipo { get; set; }

        public double Valor { get; set; }
    }
}
