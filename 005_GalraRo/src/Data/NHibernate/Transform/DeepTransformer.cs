/*
 * TransformTuple runs once per row: it creates the target object, and for each non-null alias
 * Atribuir walks the dot path with Propriedade and stores the column value after Converter adapts
 * it to the property type. TransformList returns the list unchanged, so all shaping happens per
 * row.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Reflection;
using NHibernate.Transform;

namespace GalraRo.Data.NHibernate.Transform
{
    /// <summary>
    /// Turns each projected row into an object of the given type. An alias with dots
    /// ("Produto.Classe.Codigo") fills a nested object, creating each one on the way; names match
    /// properties without regard to case.
    /// </summary>
    [Serializable]
    public class DeepTransformer : IResultTransformer
    {
        private readonly Type _tipo;

        public DeepTransformer(Type tipo)
        {
            _tipo = tipo;
        }

        public object TransformTuple(object[] tuple, string[] aliases)
        {
            // The true argument lets a non-public parameterless constructor be used; a column
            // whose alias is null is ignored.
            var resultado = Activator.CreateInstance(_tipo, true);
            for (var i = 0; i < aliases.Length; i++)
                if (aliases[i] != null)
                    Atribuir(resultado, aliases[i].Split('.'), tuple[i]);
            return resultado;
        }

        public IList TransformList(IList collection) => collection;

        private static void Atribuir(object alvo, string[] caminho, object valor)
        {
            // Every segment except the last names an intermediate object, and an existing one is
            // reused, so "Produto.Codigo" and "Produto.Nome" fill the same nested instance.
            for (var i = 0; i < caminho.Length - 1; i++)
            {
                var propriedade = Propriedade(alvo.GetType(), caminho[i]);
                var proximo = propriedade.GetValue(alvo);
                if (proximo == null)
                {
                    // A missing intermediate object is created from the property's declared type,
                    // which needs a parameterless constructor.
                    proximo = Activator.CreateInstance(propriedade.PropertyType, true);
                    propriedade.SetValue(alvo, proximo);
                }
                alvo = proximo;
            }
            var final = Propriedade(alvo.GetType(), caminho[caminho.Length - 1]);
            final.SetValue(alvo, Converter(valor, final.PropertyType));
        }

        /// <summary>
        /// Matches public or non-public instance properties without regard to case; an unknown name
        /// throws ArgumentException instead of being skipped.
        /// </summary>
        private static PropertyInfo Propriedade(Type tipo, string nome) =>
            tipo.GetProperty(nome, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.IgnoreCase)
            ?? throw new ArgumentException($"{tipo.Name} não tem a propriedade {nome}");

        private static object Converter(object valor, Type tipo)
        {
            var destino = Nullable.GetUnderlyingType(tipo) ?? tipo;
            // Null or DBNull becomes the default for a non-nullable value type, such as 0 for int,
            // and becomes null for nullable or reference types.
            if (valor == null || valor is DBNull)
                return tipo.IsValueType && destino == tipo ? Activator.CreateInstance(tipo) : null;
            if (destino.IsInstanceOfType(valor))
                return valor;
            // An enum accepts a name, matched without regard to case, or a number of its
            // underlying type.
            if (destino.IsEnum)
                return valor is string texto ? Enum.Parse(destino, texto, true) : Enum.ToObject(destino, valor);
            // Any other value goes through Convert.ChangeType with the invariant culture after
            // Nullable is unwrapped, so a long column bound to an int? property is stored as an
            // int.
            return Convert.ChangeType(valor, destino, CultureInfo.InvariantCulture);
        }
    }
}
