using GalraRo.Core.Security.Credentials;

namespace GalraRo.Infrastructure.CC.Core.Contexts
{
    /// <summary>
    /// Credential and request id that tests and jobs without a web or service context set, the
    /// last source UsuarioLogado looks at.
    /// </summary>
    public static class TestContextMU
    {
        public static UserCredential UserCredential { get; set; }
        public static string RequestId { get; set; }
    }
}
