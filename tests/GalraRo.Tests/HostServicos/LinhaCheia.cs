using System.Linq;

namespace GalraRo.Tests.HostServicos
{
    /// <summary>
    /// Puts in a row that an entity can be loaded from: the given columns take the given values, every other number, flag
    /// and date column its type's empty value (the mapped value-type properties take no null), every other text column
    /// that takes no null the empty text; other text columns (references by code among them) stay null.
    /// </summary>
    internal static class LinhaCheia
    {
        public static void Inserir(this HostFixture banco, string tabela, string colunas, params object[] valores)
        {
            var dadas = colunas.Split(',').Select(c => c.Trim().ToLowerInvariant()).ToArray();
            var resto = ((string)banco.Executar(
                "select coalesce(string_agg(quote_ident(column_name), ',' order by ordinal_position), '') || '|' || " +
                "coalesce(string_agg(case when data_type in ('character varying', 'character', 'text') then case is_nullable when 'NO' then '''''' else 'null' end " +
                "when data_type = 'boolean' then 'false' when data_type like 'timestamp%' or data_type = 'date' then '''2000-01-01''' " +
                "when data_type in ('integer', 'bigint', 'smallint', 'numeric', 'double precision', 'real') then '0' else 'null' end, " +
                "',' order by ordinal_position), '') from information_schema.columns " +
                "where table_schema = current_schema() and table_name = @p0 and not (column_name = any(@p1))", tabela.ToLowerInvariant(), dadas))
                .Split('|');
            var parametros = string.Join(",", dadas.Select((c, i) => "@p" + i));
            banco.Executar(resto[0].Length == 0
                ? $"insert into {tabela} ({colunas}) values ({parametros})"
                : $"insert into {tabela} ({colunas},{resto[0]}) values ({parametros},{resto[1]})", valores);
        }
    }
}
