/*
 * A note's code, amount and due date, with the date held as text.
 */
namespace GalraRo.Financeiro.Comum.Contratos.AutorizacaoContasPagar
{
    public class ImagemNotaContract
    {
        public string Codigo { get; set; }

        public double Valor { get; set; }

        public string Vencimento { get; set; }
    }
}
