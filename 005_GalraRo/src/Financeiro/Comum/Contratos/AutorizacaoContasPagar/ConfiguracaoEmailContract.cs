/*
 * Holds mail settings as plain strings: server, port, login, password, subject and an
 * administrator address, with the port kept as text rather than a number.
 */
namespace GalraRo.Financeiro.Comum.Contratos.AutorizacaoContasPagar
{
    public class ConfiguracaoEmailContract
    {
        public string Servidor { get; set; }
        public string Porta { get; set; }
        public string Usuario { get; set; }
        public string Senha { get; set; }
        public string Assunto { get; set; }
        public string EmailAdministrador { get; set; }
    }
}
