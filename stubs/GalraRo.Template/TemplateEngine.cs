// Stands in for GalraRo.Template.NVelocity.TemplateEngine, the maker's template library (not among the parts; NVelocity
// is not served). Renders the Velocity subset the e-mail templates use: $name, $name.Prop, ${name}, and
// #foreach($x in $list) ... #end (not nested). A reference it cannot resolve stays as written, as in Velocity.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace GalraRo.Template.NVelocity
{
    public class TemplateEngine
    {
        private static readonly Regex Foreach = new Regex(@"#foreach\s*\(\s*\$(\w+)\s+in\s+\$\{?([\w.]+)\}?\s*\)(.*?)#end", RegexOptions.Singleline);
        private static readonly Regex Referencia = new Regex(@"\$\{?(\w+(?:\.\w+)*)\}?");

        private readonly string _template;
        private readonly Dictionary<string, object> _parametros = new Dictionary<string, object>();

        public TemplateEngine(string template) => _template = template;

        /// <summary>The template of that name in the Templates folder beside the program.</summary>
        public static TemplateEngine FromTemplateFolder(string nome) =>
            new TemplateEngine(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Templates", nome)));

        public void AddParameter(string nome, object valor) => _parametros[nome] = valor;

        public override string ToString() => Renderizar(_template, _parametros);

        private static string Renderizar(string texto, Dictionary<string, object> variaveis)
        {
            texto = Foreach.Replace(texto, m => string.Concat(
                ((Resolver(m.Groups[2].Value, variaveis, out _) as IEnumerable) ?? new object[0]).Cast<object>()
                .Select(item => Renderizar(m.Groups[3].Value, new Dictionary<string, object>(variaveis) { [m.Groups[1].Value] = item }))));
            return Referencia.Replace(texto, m => Resolver(m.Groups[1].Value, variaveis, out var achou) is var valor && achou ? Convert.ToString(valor) : m.Value);
        }

        private static object Resolver(string caminho, Dictionary<string, object> variaveis, out bool achou)
        {
            var partes = caminho.Split('.');
            achou = variaveis.TryGetValue(partes[0], out var valor);
            foreach (var membro in partes.Skip(1))
            {
                var propriedade = valor?.GetType().GetProperty(membro);
                achou = achou && propriedade != null;
                valor = propriedade?.GetValue(valor);
            }
            return valor;
        }
    }
}
