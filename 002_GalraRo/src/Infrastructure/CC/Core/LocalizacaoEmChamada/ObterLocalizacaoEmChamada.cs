using System.Diagnostics;
using System.Linq;

namespace GalraRo.Infrastructure.CC.Core.LocalizacaoEmChamada
{
    /// <summary>
    /// Where a call comes from, as "Class.Method": the first method on the stack outside the
    /// infrastructure assemblies (Core, Spring, Fenix integration) and the framework.
    /// </summary>
    public static class ObterLocalizacaoEmChamada
    {
        private static readonly string[] _infraestrutura = { "GalraRo.Core", "GalraRo.Spring", "GalraRo.Integracao.Fenix", "GalraRo.Security", "System", "mscorlib", "Castle", "Spring" };

        public static string _()
        {
            var metodo = new StackTrace(1).GetFrames()?
                .Select(f => f.GetMethod())
                .FirstOrDefault(m => m?.DeclaringType != null && !_infraestrutura.Any(a => m.DeclaringType.Assembly.GetName().Name.StartsWith(a)));
            return metodo == null ? string.Empty : $"{metodo.DeclaringType.Name}.{metodo.Name}";
        }
    }

    public static class LocalizacaoEmChamadaExtensions
    {
        /// <summary>
        /// "Class.Method" from the full type name of a service (or its proxy) and a method name.
        /// </summary>
        public static string ObterLocalizacaoEmChamada(this string tipo, string metodo)
        {
            if (string.IsNullOrEmpty(tipo)) return metodo;
            var nome = tipo.Split('`')[0];
            return $"{nome.Substring(nome.LastIndexOf('.') + 1)}.{metodo}";
        }
    }
}
