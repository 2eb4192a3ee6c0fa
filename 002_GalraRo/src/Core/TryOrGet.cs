using System;

namespace GalraRo.Core
{
    /// <summary>
    /// Invoca uma funcao; caso lance excecao, entrega um valor padrao.
    /// </summary>
    public class TryOrGet
    {
        /// <summary>
        /// Any exception, of every type, is swallowed and replaced by the given value.
        /// </summary>
        public static T _<T>(Func<T> fn, T valorCasoExcecao)
        {
            try
            {
                return fn();
            }
            catch (Exception)
            {
                return valorCasoExcecao;
            }
        }
    }
}
