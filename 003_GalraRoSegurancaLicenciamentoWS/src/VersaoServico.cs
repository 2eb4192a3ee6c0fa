/*
 * Exposes the assembly version as text, or "desconhecida" when it has none.
 */
namespace GalraRo.Seguranca.Licenciamento.WS
{
    internal static class VersaoServico
    {
        public static readonly string Atual = typeof(VersaoServico).Assembly.GetName().Version?.ToString() ?? "desconhecida";
    }
}
