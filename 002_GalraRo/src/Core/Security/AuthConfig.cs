using System.Collections.Specialized;
using System.Configuration;

namespace GalraRo.Core.Security
{
    /// <summary>
    /// Addresses and keys of the authentication server and of the REST API that validates tokens,
    /// read from the appSettings of the configuration file under their own names.
    /// </summary>
    public static class AuthConfig
    {
        private static NameValueCollection Config => ConfigurationManager.AppSettings;

        public static string RestApiBaseAddress => Config["RestApiBaseAddress"];
        public static string AppBaseAddress => Config["AppBaseAddress"];
        public static string ValidateTokenPath => Config["ValidateTokenPath"];
        public static string ValidateTokenIntegracaoPath => Config["ValidateTokenIntegracaoPath"];
        public static string UserDataPath => Config["UserDataPath"];
        public static string TokenEndpoint => Config["TokenEndpoint"];
        public static string AuthorizationEndpoint => Config["AuthorizationEndpoint"];
        public static string ClientIdentifier => Config["ClientIdentifier"];
        public static string ClientSecret => Config["ClientSecret"];
        public static string LogoutUrl => Config["LogoutUrl"];
        public static string TemplateRelativeUrl => Config["TemplateRelativeUrl"];
        public static string ScriptsTemplateRelativeUrl => Config["ScriptsTemplateRelativeUrl"];

        /// <summary>
        /// Seconds an application session may go without connections before it counts as idle.
        /// </summary>
        public static int TempoExpiracaoSessoesAplicativoSemConexoes =>
            int.TryParse(Config["TempoExpiracaoSessoesAplicativoSemConexoes"], out var segundos) ? segundos : 0;
    }
}
