/*
 * Pairs a user's numeric code with the user's name.
 */
namespace GalraRo.Financeiro.Comum.Contratos
{
    public class UsuarioContract
    {
        public int Codigo { get; set; }
        public string Nome { get; set; }
    }
}
