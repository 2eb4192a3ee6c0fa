using GalraRo.Core;
using System;
using GalraRo.Repositorios.Comum;
using GalraRo.Spring.Data;
using System.Diagnostics;
using GalraRo.Core.Logging;

namespace GalraRo.Entidades.Comum
{
    public class Parametro : DomainBase<Parametro, IParametroRepository, GalraRo.Regras.Comum.IParametroRules>
    {
        public static string Obter(string nome)
        {
            var valorParametro = Repository.ObterParametro(nome);
            return valorParametro;
        }

        public static T Obter<T>(string nome)
        {
            // The raw text value is converted to T through Cast.
            T resultado = Repository.ObterParametro(nome).Cast<T>();

            return resultado;
        }

        public static string Obter(string nome, int oid)
        {
            var valorParametro = Repository.ObterParametro(nome, oid);
            return valorParametro;
        }

        /// <summary>
        /// Compara os item passado como parametro com o valor efetivo do parametro campo "ValorTexto"
        /// </summary>
        /// <param name="nomeInterno">Nome interno do parametro</param>
        /// <param name="valor">Valor que será comparado</param>
        /// <param name="caseSensitive">Indica se o valor é comparado com maiúsculo ou minusculo</param>
        /// <returns>Retorna o resultado da comparação</returns>
        public static bool Igual(string nomeInterno, string valor, bool caseSensitive = false)
        {
            Stopwatch stopwatch = new Stopwatch();
            stopwatch.Start();
            bool honorar = false;

            string parametro = Obter(nomeInterno);
            // Two null or empty values count as equal; otherwise the match is exact, or
            // case-insensitive by ToUpper when caseSensitive is false.
            honorar = (string.IsNullOrEmpty(parametro) && string.IsNullOrEmpty(valor)) || parametro == valor || (!caseSensitive && !string.IsNullOrEmpty(parametro) && !string.IsNullOrEmpty(valor) && parametro.ToUpper() == valor.ToUpper());

            stopwatch.Stop();
            // The elapsed time is measured, but this logger is only constructed here and the time
            // is never passed to it.
            LogMU loger = new LogMU("Parametro.Igual");
            return honorar;
        }
        /// <summary>
        /// Compara os item passado como parametro com o valor efetivo do parametro campo "ValorTexto"
        /// </summary>
        /// <param name="nomeInterno">Nome interno do parametro</param>
        /// <param name="oid">Oid para buscar parametro individualizado</param>
        /// <param name="valor">Valor que será comparado</param>
        /// <param name="caseSensitive">Indica se o valor é comparado com maiúsculo ou minusculo</param>
        /// <returns>Retorna o resultado da comparação</returns>
        public static bool Igual(string nomeInterno, int oid, string valor, bool caseSensitive = false)
        {
            bool honorar = false;

            // Looks up the value tied to the given oid, then applies the same comparison rules as
            // the overload without oid.
            string parametro = Obter(nomeInterno, oid);
            honorar = (string.IsNullOrEmpty(parametro) && string.IsNullOrEmpty(valor)) || parametro == valor || (!caseSensitive && !string.IsNullOrEmpty(parametro) && !string.IsNullOrEmpty(valor) && parametro.ToUpper() == valor.ToUpper());

            return honorar;
        }

        public static void AlterarValorTodosParametroParaTesteUnitarioWeb(string nomeInterno, string valor)
        {
            // Changes the value of every parameter with this name, then clears the cache so later
            // reads see it.
            Repository.AlterarValorTodosParametroParaTesteUnitarioWeb(nomeInterno, valor);
            Repository.ValidarLimparCache(true);
        }
    }
}
