// Stands in for SQL Server's T-SQL: turns the T-SQL forms that the program's given SQL uses into PostgreSQL.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace TSqlDriver
{
    /// <summary>
    /// Rewrites the T-SQL forms of one command into PostgreSQL: table hints <c>(NOLOCK)</c> and <c>WITH (NOLOCK)</c>
    /// (and the lock hints UPDLOCK, HOLDLOCK, ROWLOCK),
    /// <c>SELECT TOP n</c> (also as NHibernate writes it in a map's formula, <c>this_.top n</c>),
    /// <c>CONVERT(type, x[, style])</c>, SQL Server type names in <c>CAST</c>, <c>DATEADD(part, n, date)</c>, quoted
    /// column aliases (<c>AS 'RowNumber'</c>), <c>NEXT VALUE FOR</c>, <c>OPTION (...)</c> query hints,
    /// <c>DELETE table</c> without FROM, <c>COUNT</c> as an int, a number written against the next word, a batch's statements without ';', <c>ORDER BY a.X</c> after a UNION,
    /// <c>UPDATE ... SET bit = 1</c>, a number alone in <c>COALESCE</c>, the schema <c>dbo.</c>, <c>@@SERVERNAME</c> and the alias <c>DO</c>. The text is
    /// split into tokens (string literals, quoted names, comments and parameters are kept whole) and parentheses into
    /// groups, so a form is found wherever it stands and nothing inside a literal is touched. What T-SQL has and
    /// PostgreSQL lacks as functions, operators, casts and views (ISNULL, ISNUMERIC, GETDATE, <c>+</c> on strings,
    /// text or bit compared with a number, datetime minus or plus days, SYS.SEQUENCES, ...) is in the stand-in's script
    /// (stubs/sql/tsql-functions.sql), not rewritten.
    /// </summary>
    public static class TSqlRewriter
    {
        private enum Kind { Space, Comment, Word, QuotedName, Text, Number, Parameter, Symbol, Group, Raw }

        private sealed class Token
        {
            public Kind Kind;
            public string Text;
            public List<Token> Items;

            public Token(Kind kind, string text, List<Token> items = null)
            {
                Kind = kind;
                Text = text;
                Items = items;
            }

            public bool Significant => Kind != Kind.Space && Kind != Kind.Comment;

            public bool Is(string word) => Kind == Kind.Word && string.Equals(Text, word, StringComparison.OrdinalIgnoreCase);

            public bool IsSymbol(string symbol) => Kind == Kind.Symbol && Text == symbol;
        }

        // SQL Server type names that PostgreSQL spells otherwise.
        private static readonly Dictionary<string, string> Types = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            ["datetime"] = "timestamp",
        };

        // CONVERT's date styles, as PostgreSQL's to_char/to_timestamp patterns.
        private static readonly Dictionary<int, string> DateStyles = new Dictionary<int, string>
        {
            [103] = "DD/MM/YYYY",
        };

        // DATEADD's date parts (names and abbreviations) as interval units.
        private static readonly Dictionary<string, string> DateParts = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            ["year"] = "year", ["yy"] = "year", ["yyyy"] = "year",
            ["month"] = "month", ["mm"] = "month", ["m"] = "month",
            ["week"] = "week", ["wk"] = "week", ["ww"] = "week",
            ["day"] = "day", ["dd"] = "day", ["d"] = "day",
            ["hour"] = "hour", ["hh"] = "hour",
            ["minute"] = "minute", ["mi"] = "minute", ["n"] = "minute",
            ["second"] = "second", ["ss"] = "second", ["s"] = "second",
        };

        // Names that PostgreSQL reserves and T-SQL does not, used by the given SQL as aliases (DETALHEORDEM AS DO).
        private static readonly HashSet<string> ReservedNames = new HashSet<string>(StringComparer.OrdinalIgnoreCase) { "DO" };

        private static readonly Regex PlainName = new Regex("^[A-Za-z_][A-Za-z0-9_]*$");

        public static string Rewrite(string sql)
        {
            if (string.IsNullOrEmpty(sql))
                return sql;
            var position = 0;
            var tokens = Parse(sql, ref position, false);
            RewriteList(tokens, true);
            var text = new StringBuilder(sql.Length + 16);
            Render(tokens, text);
            return text.ToString();
        }

        #region Tokens

        private static List<Token> Parse(string sql, ref int i, bool inGroup)
        {
            var tokens = new List<Token>();
            while (i < sql.Length)
            {
                var c = sql[i];
                var start = i;
                if (char.IsWhiteSpace(c))
                {
                    while (i < sql.Length && char.IsWhiteSpace(sql[i])) i++;
                    tokens.Add(new Token(Kind.Space, sql.Substring(start, i - start)));
                }
                else if (c == '-' && At(sql, i + 1) == '-')
                {
                    while (i < sql.Length && sql[i] != '\n') i++;
                    tokens.Add(new Token(Kind.Comment, sql.Substring(start, i - start)));
                }
                else if (c == '/' && At(sql, i + 1) == '*')
                {
                    var end = sql.IndexOf("*/", i + 2, StringComparison.Ordinal);
                    i = end < 0 ? sql.Length : end + 2;
                    tokens.Add(new Token(Kind.Comment, sql.Substring(start, i - start)));
                }
                else if (c == '\'')
                {
                    i++;
                    while (i < sql.Length)
                    {
                        if (sql[i] == '\'' && At(sql, i + 1) == '\'') i += 2;
                        else if (sql[i++] == '\'') break;
                    }
                    tokens.Add(new Token(Kind.Text, sql.Substring(start, i - start)));
                }
                else if (c == '"')
                {
                    i = sql.IndexOf('"', i + 1);
                    i = i < 0 ? sql.Length : i + 1;
                    tokens.Add(new Token(Kind.QuotedName, sql.Substring(start, i - start)));
                }
                else if (char.IsLetter(c) || c == '_' || c == '@' || c == '#')
                {
                    while (i < sql.Length && (char.IsLetterOrDigit(sql[i]) || sql[i] == '_' || sql[i] == '@' || sql[i] == '#' || sql[i] == '$')) i++;
                    tokens.Add(new Token(Kind.Word, sql.Substring(start, i - start)));
                }
                else if (char.IsDigit(c) || (c == '.' && char.IsDigit(At(sql, i + 1))))
                {
                    while (i < sql.Length && (char.IsDigit(sql[i]) || sql[i] == '.')) i++;
                    if ((At(sql, i) == 'e' || At(sql, i) == 'E') && (char.IsDigit(At(sql, i + 1)) || ((At(sql, i + 1) == '-' || At(sql, i + 1) == '+') && char.IsDigit(At(sql, i + 2)))))
                        for (i += 2; i < sql.Length && char.IsDigit(sql[i]); i++) { }
                    tokens.Add(new Token(Kind.Number, sql.Substring(start, i - start)));
                }
                else if ((c == ':' && (char.IsLetter(At(sql, i + 1)) || At(sql, i + 1) == '_')) || c == '?')
                {
                    for (i++; c == ':' && i < sql.Length && (char.IsLetterOrDigit(sql[i]) || sql[i] == '_'); i++) { }
                    tokens.Add(new Token(Kind.Parameter, sql.Substring(start, i - start)));
                }
                else if (c == '(')
                {
                    i++;
                    tokens.Add(new Token(Kind.Group, "(", Parse(sql, ref i, true)));
                }
                else if (c == ')' && inGroup)
                {
                    i++;
                    return tokens;
                }
                else
                {
                    var two = i + 1 < sql.Length ? sql.Substring(i, 2) : null;
                    i += two == "<>" || two == "!=" || two == "<=" || two == ">=" || two == "||" || two == "::" ? 2 : 1;
                    tokens.Add(new Token(Kind.Symbol, sql.Substring(start, i - start)));
                }
            }
            return tokens;
        }

        private static char At(string sql, int i) => i < sql.Length ? sql[i] : '\0';

        private static void Render(List<Token> tokens, StringBuilder text)
        {
            foreach (var token in tokens)
            {
                if (token.Kind != Kind.Group)
                {
                    text.Append(token.Text);
                    continue;
                }
                text.Append('(');
                Render(token.Items, text);
                text.Append(')');
            }
        }

        private static string Render(IEnumerable<Token> tokens)
        {
            var text = new StringBuilder();
            Render(tokens.ToList(), text);
            return text.ToString().Trim();
        }

        private static int Next(List<Token> tokens, int i)
        {
            for (i++; i < tokens.Count; i++)
                if (tokens[i].Significant) return i;
            return -1;
        }

        private static int Previous(List<Token> tokens, int i)
        {
            for (i--; i >= 0; i--)
                if (tokens[i].Significant) return i;
            return -1;
        }

        private static Token At(List<Token> tokens, int i) => i >= 0 && i < tokens.Count ? tokens[i] : null;

        // The items of a group split at its own commas.
        private static List<List<Token>> Arguments(Token group)
        {
            var arguments = new List<List<Token>> { new List<Token>() };
            foreach (var token in group.Items)
                if (token.IsSymbol(",")) arguments.Add(new List<Token>());
                else arguments[arguments.Count - 1].Add(token);
            return arguments;
        }

        private static void Replace(List<Token> tokens, int from, int to, string text) =>
            Replace(tokens, from, to, new Token(Kind.Raw, text));

        private static void Replace(List<Token> tokens, int from, int to, Token token)
        {
            tokens.RemoveRange(from, to - from + 1);
            tokens.Insert(from, token);
        }

        #endregion

        private static void RewriteList(List<Token> tokens, bool batch = false)
        {
            foreach (var token in tokens)
                if (token.Kind == Kind.Group) RewriteList(token.Items);
            if (batch)
                SeparateStatements(tokens);
            for (var i = 0; i < tokens.Count; i++)
            {
                var token = tokens[i];
                var next = Next(tokens, i);
                if (token.Kind == Kind.Group && IsLockHint(token))
                    i = RemoveLockHint(tokens, i) - 1;
                else if (token.Kind == Kind.Number && At(tokens, i + 1)?.Kind == Kind.Word)
                    // A number written against the next word ("A.RPLATAFORMA = 38729AND"): T-SQL reads them apart,
                    // PostgreSQL 15 refuses the number's "trailing junk".
                    tokens.Insert(i + 1, new Token(Kind.Space, " "));
                else if (token.Kind != Kind.Word)
                    continue;
                else if (ReservedNames.Contains(token.Text))
                    tokens[i] = new Token(Kind.QuotedName, "\"" + token.Text.ToLowerInvariant() + "\"");
                else if (token.Is("dbo") && At(tokens, i + 1)?.IsSymbol(".") == true)
                    // dbo, SQL Server's default schema: the stand-in's is the connection's search path.
                    tokens.RemoveRange(i--, 2);
                else if (token.Text.StartsWith("@@", StringComparison.Ordinal))
                    // A global such as @@SERVERNAME: the stand-in's function of that name.
                    tokens[i] = new Token(Kind.Raw, "\"" + token.Text.ToLowerInvariant() + "\"()");
                else if (At(tokens, next)?.Kind == Kind.Group && (token.Is("CONVERT") || token.Is("CAST") || token.Is("DATEADD") || token.Is("OPTION") || token.Is("COALESCE")))
                    RewriteFunction(tokens, i, next);
                else if (token.Is("COUNT") && At(tokens, next)?.Kind == Kind.Group && At(tokens, i - 1)?.IsSymbol(".") != true)
                    RewriteCount(tokens, i, next);
                else if (token.Is("AS") && At(tokens, next)?.Kind == Kind.Text)
                    tokens[next] = Alias(tokens[next].Text);
                else if (token.Is("NEXT"))
                    RewriteNextValue(tokens, i);
                else if (token.Is("SELECT"))
                    RewriteTop(tokens, i);
                else if (token.Is("UPDATE") && IsStatementStart(tokens, i))
                    QuoteAssignedNumbers(tokens, i);
                else if (token.Is("ORDER"))
                    UnqualifyOrderOfSetOperation(tokens, i);
                else if (token.Is("DELETE") && At(tokens, next)?.Kind == Kind.Word && !tokens[next].Is("FROM")
                         && IsStatementStart(tokens, i))
                    tokens.Insert(next, new Token(Kind.Raw, "FROM "));
            }
        }

        // T-SQL runs a batch's statements written one after another ("DELETE ... DELETE ... UPDATE ..."); PostgreSQL
        // needs a ';' between them. A DELETE, UPDATE or INSERT of the batch's own level starts a statement, unless it
        // follows FOR or ON (FOR UPDATE, ON DELETE) or the WITH clause of its statement.
        private static void SeparateStatements(List<Token> tokens)
        {
            var statement = Next(tokens, -1);
            for (var i = 0; i < tokens.Count; i++)
            {
                if (tokens[i].IsSymbol(";"))
                    statement = Next(tokens, i);
                if (!(tokens[i].Is("DELETE") || tokens[i].Is("UPDATE") || tokens[i].Is("INSERT")) || i == statement)
                    continue;
                var previous = At(tokens, Previous(tokens, i));
                if (previous == null || previous.Is("FOR") || previous.Is("ON")
                    || (previous.Kind == Kind.Group && At(tokens, statement)?.Is("WITH") == true))
                    continue;
                tokens.Insert(Previous(tokens, i) + 1, new Token(Kind.Symbol, ";"));
                statement = Next(tokens, i);
            }
        }

        private static bool IsStatementStart(List<Token> tokens, int i) =>
            Previous(tokens, i) < 0 || tokens[Previous(tokens, i)].IsSymbol(";");

        private static bool IsSetOperator(Token token) => token.Is("UNION") || token.Is("EXCEPT") || token.Is("INTERSECT");

        // UPDATE ... SET column = 1: SQL Server converts the number to the column's type (a bit among them);
        // PostgreSQL has no such assignment from integer to boolean, so the number goes as a literal of the
        // column's type.
        private static void QuoteAssignedNumbers(List<Token> tokens, int update)
        {
            var i = update;
            while (i >= 0 && i < tokens.Count && !tokens[i].Is("SET") && !tokens[i].IsSymbol(";"))
                i = Next(tokens, i);
            for (; i >= 0 && i < tokens.Count && !tokens[i].Is("WHERE") && !tokens[i].Is("FROM") && !tokens[i].IsSymbol(";"); i = Next(tokens, i))
            {
                var value = Next(tokens, i);
                var end = Next(tokens, value);
                if (tokens[i].IsSymbol("=") && At(tokens, value)?.Kind == Kind.Number && tokens[value].Text.All(char.IsDigit)
                    && (end < 0 || tokens[end].IsSymbol(",") || tokens[end].Is("WHERE") || tokens[end].Is("FROM") || tokens[end].IsSymbol(";")))
                    tokens[value] = new Token(Kind.Text, "'" + tokens[value].Text + "'");
            }
        }

        // SELECT a.X ... UNION SELECT ... ORDER BY a.X: SQL Server orders the result by the first select's column;
        // PostgreSQL knows only the result's column names there.
        private static void UnqualifyOrderOfSetOperation(List<Token> tokens, int order)
        {
            var by = Next(tokens, order);
            if (At(tokens, by)?.Is("BY") != true || !tokens.Take(order).Any(IsSetOperator))
                return;
            for (var i = by + 1; i + 2 < tokens.Count && !tokens[i].IsSymbol(";") && !IsSetOperator(tokens[i]); i++)
                if ((tokens[i].Kind == Kind.Word || tokens[i].Kind == Kind.QuotedName) && tokens[i + 1].IsSymbol(".")
                    && (tokens[i + 2].Kind == Kind.Word || tokens[i + 2].Kind == Kind.QuotedName))
                    tokens.RemoveRange(i, 2);
        }

        // (NOLOCK) after a table, alone or in WITH (NOLOCK): PostgreSQL readers never block, so the hint goes; so do
        // WITH (UPDLOCK, HOLDLOCK) and ROWLOCK, which PostgreSQL's aggregates cannot take (FOR UPDATE).
        private static readonly string[] LockHints = { "NOLOCK", "UPDLOCK", "HOLDLOCK", "ROWLOCK" };

        private static bool IsLockHint(Token group)
        {
            var items = group.Items.Where(t => t.Significant).ToList();
            return items.Count % 2 == 1 && items.Select((t, n) => n % 2 == 0 ? LockHints.Any(t.Is) : t.IsSymbol(",")).All(ok => ok);
        }

        private static int RemoveLockHint(List<Token> tokens, int i)
        {
            tokens.RemoveAt(i);
            var with = Previous(tokens, i);
            if (with < 0 || !tokens[with].Is("WITH"))
                return i;
            tokens.RemoveAt(with);
            return with;
        }

        private static void RewriteFunction(List<Token> tokens, int name, int group)
        {
            var function = tokens[name];
            var arguments = Arguments(tokens[group]);
            if (function.Is("OPTION"))
            {
                // A query hint such as OPTION(RECOMPILE): PostgreSQL plans every statement anew.
                tokens.RemoveRange(name, group - name + 1);
            }
            else if (function.Is("CAST"))
            {
                // CAST(x AS datetime): the type named as PostgreSQL names it.
                var items = tokens[group].Items;
                var type = Next(items, items.FindLastIndex(t => t.Is("AS")));
                if (type >= 0 && items[type].Kind == Kind.Word && Types.TryGetValue(items[type].Text, out var pgType))
                    items[type] = new Token(Kind.Word, pgType);
            }
            else if (function.Is("CONVERT") && (arguments.Count == 2 || arguments.Count == 3))
            {
                var type = MapType(Render(arguments[0]));
                var value = Render(arguments[1]);
                if (arguments.Count == 2)
                    Replace(tokens, name, group, $"CAST({value} AS {type})");
                else if (int.TryParse(Render(arguments[2]), NumberStyles.Integer, CultureInfo.InvariantCulture, out var style)
                         && DateStyles.TryGetValue(style, out var pattern))
                    // With a date style: a date written as text, or text read as a date, in that style.
                    Replace(tokens, name, group, type.StartsWith("timestamp", StringComparison.OrdinalIgnoreCase)
                        ? $"CAST(to_timestamp({value}, '{pattern}') AS timestamp)"
                        : $"CAST(to_char({value}, '{pattern}') AS {type})");
            }
            else if (function.Is("DATEADD") && arguments.Count == 3 && DateParts.TryGetValue(Render(arguments[0]), out var unit))
            {
                // DATEADD(part, n, date): the date plus n intervals of the part.
                Replace(tokens, name, group, $"({Render(arguments[2])} + ({Render(arguments[1])}) * interval '1 {unit}')");
            }
            else if (function.Is("COALESCE"))
            {
                // COALESCE(NF.SITLOTE, 1) over a text column: SQL Server converts the text to the number (int has the
                // higher precedence), PostgreSQL refuses to mix them. A whole number alone as an argument goes as a
                // literal of the other arguments' type: text stays text and meets the text = number operator of
                // tsql-functions.sql, a number column stays a number.
                var items = tokens[group].Items;
                foreach (var argument in arguments.Select(a => a.Where(t => t.Significant).ToList()))
                    if (argument.Count == 1 && argument[0].Kind == Kind.Number && argument[0].Text.All(char.IsDigit))
                        items[items.IndexOf(argument[0])] = new Token(Kind.Text, "'" + argument[0].Text + "'");
            }
        }

        // COUNT(x) [OVER (...)]: an int in T-SQL (COUNT_BIG is the bigint one), a bigint in PostgreSQL; the given SQL
        // reads it as an int ((int) casts of the result, int properties filled by AliasToBean).
        private static void RewriteCount(List<Token> tokens, int name, int group)
        {
            var end = group;
            var over = Next(tokens, group);
            if (At(tokens, over)?.Is("OVER") == true && At(tokens, Next(tokens, over))?.Kind == Kind.Group)
                end = Next(tokens, over);
            Replace(tokens, name, end, "CAST(" + Render(tokens.GetRange(name, end - name + 1)) + " AS int)");
        }

        private static string MapType(string type)
        {
            var name = type.Split('(')[0].Trim();
            return Types.TryGetValue(name, out var pgType) ? pgType + type.Substring(name.Length) : type;
        }

        // A column alias written as a string ('RowNumber') is a name: unquoted when it is a plain one, so that
        // references written without quotes find it, as in SQL Server where names do not depend on case.
        private static Token Alias(string literal)
        {
            var name = literal.Substring(1, literal.Length - 2).Replace("''", "'");
            return PlainName.IsMatch(name)
                ? new Token(Kind.Word, name)
                : new Token(Kind.QuotedName, "\"" + name.Replace("\"", "\"\"") + "\"");
        }

        // NEXT VALUE FOR sequence: nextval('sequence').
        private static void RewriteNextValue(List<Token> tokens, int i)
        {
            var value = Next(tokens, i);
            var @for = Next(tokens, value);
            var name = Next(tokens, @for);
            if (!(At(tokens, value)?.Is("VALUE") == true && At(tokens, @for)?.Is("FOR") == true && At(tokens, name)?.Kind == Kind.Word))
                return;
            var end = name;
            while (At(tokens, end + 1)?.IsSymbol(".") == true && At(tokens, end + 2)?.Kind == Kind.Word)
                end += 2;
            Replace(tokens, i, end, $"nextval('{Render(tokens.GetRange(name, end - name + 1))}')");
        }

        // SELECT [DISTINCT] TOP n ...: the same select with LIMIT n at its end (before a set operator, a ';' or the
        // end of its parenthesis).
        private static void RewriteTop(List<Token> tokens, int select)
        {
            var top = Next(tokens, select);
            if (At(tokens, top)?.Is("DISTINCT") == true || At(tokens, top)?.Is("ALL") == true)
                top = Next(tokens, top);
            // In a map's formula NHibernate takes TOP for a column of the entity and qualifies it: "this_.top 1".
            var keyword = At(tokens, top)?.Kind == Kind.Word && At(tokens, top + 1)?.IsSymbol(".") == true ? top + 2 : top;
            var count = Next(tokens, keyword);
            if (At(tokens, keyword)?.Is("TOP") != true || At(tokens, count) == null)
                return;
            var limit = tokens[count];
            if (limit.Kind == Kind.Group && limit.Items.Count(t => t.Significant) == 1)
                limit = limit.Items.First(t => t.Significant);
            if (limit.Kind != Kind.Number && limit.Kind != Kind.Parameter)
                return;
            tokens.RemoveRange(top, count - top + 1);
            var end = top;
            while (end < tokens.Count && !(tokens[end].IsSymbol(";") || tokens[end].Is("UNION") || tokens[end].Is("EXCEPT") || tokens[end].Is("INTERSECT")))
                end++;
            var last = Previous(tokens, end);
            tokens.Insert(last + 1, new Token(Kind.Raw, " LIMIT " + limit.Text));
        }
    }
}
