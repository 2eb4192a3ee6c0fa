/*
 * One permission requirement for AuthorizeAttribute: a Sigla, plus optional Acoes codes that must
 * match.
 */
namespace GalraRo.Web
{
    public class Funcionalidade
    {
        public Funcionalidade(string sigla, params string[] acoes)
        {
            Sigla = sigla;
            Acoes = acoes;
        }

        public string[] Acoes { get; set; }

        public string Sigla { get; set; }
    }
}
