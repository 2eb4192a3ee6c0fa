/*
 * Picks one result from an ordered list of condition and result pairs. Case and Default add
 * entries and return the same instance, so calls can be chained. Executar walks the entries in
 * insertion order and returns the result of the first true condition.
 */
using System;
using System.Collections.Generic;

namespace GalraRo.Infrastructure.CC.Core.FunctionalUtils
{
    public class NenhumCasoSatisfeitoSwitchException : Exception
    {
    }

    public class Switch<T>
    {
        public List<Tuple<Func<bool>, Func<T>>> Casos { get; set; }

        public Switch()
        {
            this.Casos = new List<Tuple<Func<bool>, Func<T>>>();
        }

        public Switch<T> Case(Func<bool> condicao, Func<T> resultado)
        {
            this.Casos.Add(new Tuple<Func<bool>, Func<T>>(condicao, resultado));
            return this;
        }

        public Switch<T> Case(Func<bool> condicao, T resultado)
        {
            return this.Case(condicao, () => resultado);
        }

        public Switch<T> Case(bool condicao, Func<T> resultado)
        {
            // With a bool condition, the condition is evaluated when Case is called. A Func
            // condition runs only inside Executar.
            return this.Case(() => condicao, resultado);
        }

        public Switch<T> Case(bool condicao, T resultado)
        {
            return this.Case(() => condicao, () => resultado);
        }

        public Switch<T> Default(Func<T> resultado)
        {
            // Default is just an always-true entry, so any Case added after it is never reached.
            this.Casos.Add(new Tuple<Func<bool>, Func<T>>(() => true, resultado));
            return this;
        }

        public Switch<T> Default(T resultado)
        {
            return this.Default(() => resultado);
        }

        public T Executar()
        {
            foreach (var caso in this.Casos)
            {
                var condicao = caso.Item1;
                var resultado = caso.Item2;
                // Only the winning result function is invoked. Later conditions are not evaluated.
                if (condicao()) return resultado();
            }

            // Reached when no condition is true and there is no Default.
            throw new NenhumCasoSatisfeitoSwitchException();
        }
    }
}
