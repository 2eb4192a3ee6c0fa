// Stand-in for fenix.SistemaFenix, the system object (connection, session user) of the Fenix system's COM library.
using System.Data.Common;

namespace fenix
{
    public class SistemaFenix
    {
        public string StringConexao { get; private set; }
        public string LogUsuario { get; private set; }
        public object ObjetoUsuario { get; private set; }

        /// <summary>Takes the connection string (a malformed one throws) and tells it is connected.</summary>
        public object ConectarBanco(string stringConexao)
        {
            new DbConnectionStringBuilder { ConnectionString = stringConexao };
            StringConexao = stringConexao;
            return 1;
        }

        public void FazerLogoffUsuario()
        {
            LogUsuario = null;
            ObjetoUsuario = null;
        }

        public object ObterObjetoUsuario() => ObjetoUsuario;

        public string ObterVersaoDLL() => GetType().Assembly.GetName().Version.ToString();
    }
}
