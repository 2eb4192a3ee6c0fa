using System.Linq;

namespace GalraRo.Infrastructure.CC.Core.Validators
{
    /// <summary>
    /// Checks request method names (upper case, as the callers store them).
    /// </summary>
    public static class HttpValidator
    {
        private static readonly string[] TiposRequisicao = { "GET", "POST", "PUT", "PATCH", "DELETE", "HEAD", "OPTIONS" };

        public static bool ValidarTipoRequisicao(string tipoRequisicao) => TiposRequisicao.Contains(tipoRequisicao);
    }
}
