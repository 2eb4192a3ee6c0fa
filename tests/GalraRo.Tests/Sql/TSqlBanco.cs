using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GalraRo.Tests.Mappings;
using NHibernate;
using Npgsql;

namespace GalraRo.Tests.Sql
{
    // The mappings' fixture for the T-SQL stand-in's tests: its schema (the connection's whole search path) gets the
    // stand-in's database objects (stubs/sql/tsql-functions.sql, which setup-db.sh puts in the schema public), and a
    // row goes in with the table's other NOT NULL columns at their type's zero, once the table's foreign keys are
    // dropped (as HostFixture drops them: the mappings' keys tie tables in circles, NFENTRACAD and NFSAIDACAD).
    internal static class TSqlBanco
    {
        public static ISessionFactory Sessoes(this SchemaExportFixture banco)
        {
            banco.Executar(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "tsql-functions.sql")));
            return (ISessionFactory)banco.SessionFactoryObject.GetObject();
        }

        public static void Inserir(this SchemaExportFixture banco, string tabela, params (string Coluna, object Valor)[] valores)
        {
            var colunas = valores.Select(v => v.Coluna.ToLowerInvariant()).ToList();
            var zeros = new List<string>();
            using (var conexao = new NpgsqlConnection(banco.SessionFactoryObject.Configuration.GetProperty("connection.connection_string")))
            {
                conexao.Open();
                using (var comando = new NpgsqlCommand("do $$ declare c record; begin for c in select conname from pg_constraint " +
                                                       $"where conrelid = '{tabela}'::regclass and contype = 'f' loop " +
                                                       $"execute format('alter table {tabela} drop constraint %I', c.conname); end loop; end $$", conexao))
                    comando.ExecuteNonQuery();
                using (var comando = new NpgsqlCommand("select column_name, data_type from information_schema.columns where table_schema = current_schema() " +
                                                       "and table_name = @p0 and is_nullable = 'NO' and column_default is null", conexao))
                {
                    comando.Parameters.AddWithValue("p0", tabela.ToLowerInvariant());
                    using (var leitor = comando.ExecuteReader())
                        while (leitor.Read())
                            if (!colunas.Contains(leitor.GetString(0)))
                            {
                                colunas.Add(leitor.GetString(0));
                                var tipo = leitor.GetString(1);
                                zeros.Add(tipo == "boolean" ? "false" : tipo.Contains("char") || tipo == "text" ? "''" : tipo.StartsWith("timestamp") ? "now()" : "0");
                            }
                }
                var sql = $"insert into {tabela} ({string.Join(", ", colunas)}) values ({string.Join(", ", valores.Select((v, i) => "@p" + i).Concat(zeros))})";
                using (var comando = new NpgsqlCommand(sql, conexao))
                {
                    for (var i = 0; i < valores.Length; i++)
                        comando.Parameters.AddWithValue("p" + i, valores[i].Valor ?? DBNull.Value);
                    comando.ExecuteNonQuery();
                }
            }
        }
    }
}
