using System;
using System.Text;

namespace GalraRo.Infrastructure.CC.Core
{
    /// <summary>
    /// Type, message and stack trace of an exception and of each of its inner exceptions.
    /// </summary>
    public static class ObterStackTraceCompleta
    {
        public static string Obter(Exception excecao)
        {
            var texto = new StringBuilder();
            for (var atual = excecao; atual != null; atual = atual.InnerException)
            {
                texto.AppendLine($"{atual.GetType().FullName}: {atual.Message}");
                texto.AppendLine(atual.StackTrace);
            }
            return texto.ToString();
        }
    }

    public static class ExceptionExtensions
    {
        public static string ObterStackTraceCompleta(this Exception excecao) => Core.ObterStackTraceCompleta.Obter(excecao);
    }
}
