using System.Collections.Generic;
using System.Reflection;

namespace GalraRo.Core.Reflection
{
    public static class MemberHelper
    {
        /// <summary>
        /// Value of a property or field, or of a dotted path of them; dictionary keys (as of an
        /// ExpandoObject) count as members. Null when the instance, a step or the member is missing.
        /// </summary>
        public static object GetValue(object instance, string memberName)
        {
            if (string.IsNullOrEmpty(memberName)) return null;
            var atual = instance;
            foreach (var nome in memberName.Split('.'))
            {
                if (atual == null) return null;
                if (atual is IDictionary<string, object> dicionario)
                {
                    atual = dicionario.TryGetValue(nome, out var item) ? item : null;
                    continue;
                }
                var tipo = atual.GetType();
                var propriedade = tipo.GetProperty(nome, BindingFlags.Instance | BindingFlags.Public);
                if (propriedade != null && propriedade.GetIndexParameters().Length == 0)
                {
                    atual = propriedade.GetValue(atual);
                    continue;
                }
                var campo = tipo.GetField(nome, BindingFlags.Instance | BindingFlags.Public);
                atual = campo?.GetValue(atual);
                if (campo == null) return null;
            }
            return atual;
        }
    }

    public static class PropertyHelper
    {
        public static object GetPropertyValue(object instance, string propertyName) => MemberHelper.GetValue(instance, propertyName);
    }
}
