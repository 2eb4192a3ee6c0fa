// Stand-in for the Fenix COM library's own database access: reads the program's tables (PostgreSQL, Npgsql) and writes the JSON the component answers with.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Npgsql;

namespace fenix
{
    internal static class BancoFenix
    {
        /// <summary>The rows of sql, its values given as @p0, @p1 ...; each row by column name (DBNull as null).</summary>
        public static List<Dictionary<string, object>> Ler(string stringConexao, string sql, params object[] valores)
        {
            var linhas = new List<Dictionary<string, object>>();
            using (var conexao = new NpgsqlConnection(stringConexao))
            using (var comando = Comando(conexao, sql, valores))
            {
                conexao.Open();
                using (var leitor = comando.ExecuteReader())
                    while (leitor.Read())
                    {
                        var linha = new Dictionary<string, object>();
                        for (var i = 0; i < leitor.FieldCount; i++)
                            linha[leitor.GetName(i)] = leitor.IsDBNull(i) ? null : leitor.GetValue(i);
                        linhas.Add(linha);
                    }
            }
            return linhas;
        }

        /// <summary>The first column of the first row of sql, or null.</summary>
        public static object Valor(string stringConexao, string sql, params object[] valores)
        {
            using (var conexao = new NpgsqlConnection(stringConexao))
            using (var comando = Comando(conexao, sql, valores))
            {
                conexao.Open();
                var valor = comando.ExecuteScalar();
                return valor is DBNull ? null : valor;
            }
        }

        /// <summary>
        /// The rows as a JSON array of objects; a column named "A.B" becomes property B of object A, dates are written
        /// day/month/year as the component does, and a null column is left out.
        /// </summary>
        public static string Json(IEnumerable<Dictionary<string, object>> linhas)
        {
            var lista = new JArray();
            foreach (var linha in linhas)
                lista.Add(Objeto(linha));
            return lista.ToString(Formatting.None);
        }

        public static JObject Objeto(Dictionary<string, object> linha)
        {
            var objeto = new JObject();
            foreach (var coluna in linha.Where(c => c.Value != null))
            {
                var alvo = objeto;
                var nomes = coluna.Key.Split('.');
                for (var i = 0; i < nomes.Length - 1; i++)
                    alvo = (JObject)(alvo[nomes[i]] ?? (alvo[nomes[i]] = new JObject()));
                alvo[nomes[nomes.Length - 1]] = coluna.Value is DateTime data ? new JValue(data.ToString("dd/MM/yyyy")) : JToken.FromObject(coluna.Value);
            }
            return objeto;
        }

        private static NpgsqlCommand Comando(NpgsqlConnection conexao, string sql, object[] valores)
        {
            var comando = new NpgsqlCommand(sql, conexao);
            for (var i = 0; i < valores.Length; i++)
                comando.Parameters.AddWithValue("p" + i, valores[i] ?? DBNull.Value);
            return comando;
        }
    }
}
