/*
 * Pairs a supplier's numeric code with its name.
 */
namespace GalraRo.Financeiro.Comum.Contratos.AutorizacaoContasPagar
{
    public class FornecedorContract
    {
        public int Codigo { get; set; }

        public string Nome { get; set; }
    }
}
