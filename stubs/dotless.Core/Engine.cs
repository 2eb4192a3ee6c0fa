// Stand-in for dotless (the Less to CSS compiler), which no registry here serves: the parser and engine that
// GalraRo.Web's LessTransform calls. It compiles the Less that this project feeds it: variables (scoped, lazily
// resolved), nested rules with the & parent selector, nested @media, and @import of .less files through the importer.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using dotless.Core.Importers;
using dotless.Core.Loggers;

namespace dotless.Core.Parser
{
    /// <summary>A block: declarations, variables, nested rules and at-rules, in source order.</summary>
    public class Block
    {
        public readonly List<KeyValuePair<string, string>> Declarations = new List<KeyValuePair<string, string>>();
        public readonly Dictionary<string, string> Variables = new Dictionary<string, string>();
        public readonly List<KeyValuePair<string, Block>> Children = new List<KeyValuePair<string, Block>>();
        public readonly List<string> Statements = new List<string>();
    }

    public class Parser
    {
        public IImporter Importer { get; set; } = new Importer();

        public Block Parse(string source, string fileName)
        {
            int pos = 0;
            var block = new Block();
            ParseInto(block, Regex.Replace(source, @"/\*.*?\*/|(?<![:\w])//[^\r\n]*", "", RegexOptions.Singleline), ref pos, fileName);
            return block;
        }

        private void ParseInto(Block block, string s, ref int pos, string fileName)
        {
            while (true)
            {
                int start = pos, depth = 0;
                char quote = '\0';
                for (; pos < s.Length; pos++)
                {
                    char c = s[pos];
                    if (quote != '\0') { if (c == quote) quote = '\0'; }
                    else if (c == '"' || c == '\'') quote = c;
                    else if (c == '(') depth++;
                    else if (c == ')') depth--;
                    else if (depth == 0 && (c == ';' || c == '{' || c == '}')) break;
                }
                string chunk = s.Substring(start, pos - start).Trim();
                if (pos >= s.Length)
                {
                    if (chunk.Length > 0) AddStatement(block, chunk, fileName);
                    return;
                }
                char end = s[pos++];
                if (end == '{')
                {
                    var child = new Block();
                    ParseInto(child, s, ref pos, fileName);
                    block.Children.Add(new KeyValuePair<string, Block>(Regex.Replace(chunk, @"\s+", " "), child));
                    continue;
                }
                if (chunk.Length > 0) AddStatement(block, chunk, fileName);
                if (end == '}') return;
            }
        }

        private void AddStatement(Block block, string chunk, string fileName)
        {
            var import = Regex.Match(chunk, @"^@import\s+(?:url\()?\s*[""']?([^""')]+)[""']?\s*\)?");
            if (import.Success && !import.Groups[1].Value.EndsWith(".css", StringComparison.OrdinalIgnoreCase))
            {
                string path = import.Groups[1].Value;
                if (!path.EndsWith(".less", StringComparison.OrdinalIgnoreCase)) path += ".less";
                var imported = Parse(Importer.Import(path), path);
                foreach (var v in imported.Variables) block.Variables[v.Key] = v.Value;
                block.Declarations.AddRange(imported.Declarations);
                block.Children.AddRange(imported.Children);
                block.Statements.AddRange(imported.Statements);
                return;
            }
            var variable = Regex.Match(chunk, @"^@([\w-]+)\s*:\s*(.*)$", RegexOptions.Singleline);
            int colon = chunk.IndexOf(':');
            if (variable.Success)
                block.Variables[variable.Groups[1].Value] = variable.Groups[2].Value.Trim();
            else if (chunk.StartsWith("@") || colon < 0)
                block.Statements.Add(chunk);
            else
                block.Declarations.Add(new KeyValuePair<string, string>(chunk.Substring(0, colon).Trim(), chunk.Substring(colon + 1).Trim()));
        }
    }
}

namespace dotless.Core
{
    using dotless.Core.Parser;

    public interface ILessEngine
    {
        string TransformToCss(string source, string fileName);
    }

    public class LessEngine : ILessEngine
    {
        private readonly Parser.Parser _parser;
        private readonly ILogger _logger;
        private readonly bool _compress;

        public LessEngine(Parser.Parser parser, ILogger logger, bool compress, bool debug)
        {
            _parser = parser;
            _logger = logger;
            _compress = compress;
        }

        public string TransformToCss(string source, string fileName)
        {
            try
            {
                var css = new StringBuilder();
                Emit(_parser.Parse(source, fileName), new List<string>(), new List<Dictionary<string, string>>(), css);
                return css.ToString();
            }
            catch (Exception ex)
            {
                _logger.Log(LogLevel.Error, $"{fileName}: {ex.Message}");
                throw;
            }
        }

        private void Emit(Block block, List<string> selectors, List<Dictionary<string, string>> scopes, StringBuilder css)
        {
            scopes = new List<Dictionary<string, string>>(scopes) { block.Variables };
            foreach (var statement in block.Statements)
                css.Append(Resolve(statement, scopes, true)).Append(';').Append(_compress ? "" : "\n");
            if (block.Declarations.Any())
            {
                string sep = _compress ? "" : " ";
                var body = string.Join(";" + (_compress ? "" : "\n  "),
                    block.Declarations.Select(d => d.Key + ":" + sep + Resolve(d.Value, scopes)));
                if (selectors.Any())
                    css.Append(string.Join("," + sep, selectors)).Append(_compress ? "{" : " {\n  ").Append(body).Append(_compress ? "}" : ";\n}\n");
                else
                    css.Append(body).Append(';');
            }
            foreach (var child in block.Children)
            {
                string header = Resolve(child.Key, scopes, true);
                if (header.StartsWith("@media") || header.StartsWith("@supports"))
                {
                    css.Append(header).Append(_compress ? "{" : " {\n");
                    Emit(child.Value, selectors, scopes, css);
                    css.Append(_compress ? "}" : "}\n");
                }
                else if (header.StartsWith("@"))
                {
                    css.Append(header).Append(_compress ? "{" : " {\n");
                    Emit(child.Value, new List<string>(), scopes, css);
                    css.Append(_compress ? "}" : "}\n");
                }
                else
                {
                    var own = header.Split(',').Select(x => x.Trim());
                    var combined = selectors.Any()
                        ? selectors.SelectMany(p => own.Select(c => c.Contains("&") ? c.Replace("&", p) : p + " " + c)).ToList()
                        : own.Select(c => c.Replace("&", "").Trim()).ToList();
                    Emit(child.Value, combined, scopes, css);
                }
            }
        }

        /// <summary>Replaces @name and @{name} with the innermost definition, resolving variables that name others;
        /// the keyword of an at-rule (@media, @font-face, ...) stays.</summary>
        private static string Resolve(string text, List<Dictionary<string, string>> scopes, bool atRule = false, int depth = 0)
        {
            if (depth > 50)
                throw new InvalidOperationException("Recursive variable definition in: " + text);
            string keyword = atRule ? Regex.Match(text, @"^@[\w-]+").Value : "";
            // Variables are only substituted as text: arithmetic such as @w * 2 and colour
            // functions such as darken() stay in the CSS as written, whereas dotless evaluates
            // them.
            return keyword + Regex.Replace(text.Substring(keyword.Length), @"@\{?([\w-]+)\}?", m =>
            {
                for (int i = scopes.Count - 1; i >= 0; i--)
                    if (scopes[i].TryGetValue(m.Groups[1].Value, out var value))
                        return Resolve(value, scopes, false, depth + 1);
                throw new InvalidOperationException("variable @" + m.Groups[1].Value + " is undefined");
            });
        }
    }
}
