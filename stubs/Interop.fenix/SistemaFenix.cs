// Stand-in for fenix.SistemaFenix, the system object (connection, session user, login and password check) of the Fenix system's COM library.
using System;
using System.Data.Common;

namespace fenix
{
    public class SistemaFenix : ClasseNegocio
    {
        /// <summary>The user logged in by FazerLoginUsuario (a Usuario on that user), until FazerLogoffUsuario.</summary>
        public object ObjetoUsuario { get; private set; }

        /// <summary>Takes the connection string (a malformed one throws) and tells it is connected.</summary>
        public object ConectarBanco(string stringConexao)
        {
            new DbConnectionStringBuilder { ConnectionString = stringConexao };
            DefinirStringConexao(stringConexao);
            return 1;
        }

        /// <summary>
        /// Logs the user in: a user or password the tables do not hold is refused as a wrong password; else opens an
        /// application session (SESSAOAPLICATIVO, under a new OID of CONTROLAOID; no session of use or application: 7) of
        /// the user at the station and answers its OID.
        /// </summary>
        public object FazerLoginUsuario(string usuario, string senha, string estacao, string sistema, string versao)
        {
            var oidUsuario = Usuario.PelaSenha(StringConexao, usuario, senha) ?? throw Recusar(501, "Usuário ou senha inválidos.");
            var sessao = Convert.ToInt32(BancoFenix.Valor(StringConexao,
                "with o as (update controlaoid set ultimooid = ultimooid + 1 returning ultimooid) " +
                "insert into sessaoaplicativo (oid, rusuario, estacao, executavel, inicio, rsessaodeuso, raplicativo) " +
                "select ultimooid, @p0, @p1, @p2, now(), 7, 7 from o returning oid",
                oidUsuario, estacao, sistema + "-Versão:" + versao));
            var objeto = new Usuario();
            objeto.DefinirStringConexao(StringConexao);
            objeto.Definir(oidUsuario);
            ObjetoUsuario = objeto;
            return sessao;
        }

        /// <summary>Whether the password is the user's, compared in the form USUARIO.SENHA holds it.</summary>
        public bool ValidarSenhaUsuario(string usuario, string senha) => Usuario.PelaSenha(StringConexao, usuario, senha) != null;

        public void FazerLogoffUsuario() => ObjetoUsuario = null;

        public object ObterObjetoUsuario() => ObjetoUsuario;

        public string ObterVersaoDLL() => GetType().Assembly.GetName().Version.ToString();
    }
}
