/*
 * Rewrites SQL as NHibernate prepares each statement. When the text contains one fixed fragment,
 * the SQL Server hint OPTION(RECOMPILE) is appended at the very end. Every other statement is
 * returned unchanged.
 */
using System;
using NHibernate;
using NHibernate.SqlCommand;

namespace GalraRo.Spring.Data.NHibernate
{
    public class QueryHintInterceptor : EmptyInterceptor
    {
        public override SqlString OnPrepareStatement(SqlString sql)
        {
            try
            {
                // The match is an exact, case-sensitive substring test that includes spacing,
                // aliases and parameter markers, so any change to mappings or criteria that alters
                // the generated SQL stops the hint from being added.
                if (sql.ToString().Contains("FROM NFSAIDACAD this_ left outer join COMPLNFFAT this_1_ on this_.NUMORD=this_1_.NUMORD left outer join COMPLEMENTONFSAIDA this_2_ on this_.NUMORD=this_2_.NUMORD left outer join CONTROLEINTEGRACAO controlein4_ on this_.NUMORD=controlein4_.CHAVEPRIMARIA and ((ISNULL(controlein4_.CHAVEPRIMARIARELACIONADA, '') = '') AND (ISNUMERIC(controlein4_.CHAVEPRIMARIA) = 1) AND (controlein4_.OIDOPERACAO = 38656)) and ( (controlein4_.OIDINTEGRACAO = ? and controlein4_.OIDSTATUS = ?) ) inner join FILIALCAD filialalia1_ on this_.FILIAL=filialalia1_.FILIAL and ( filialalia1_.FILIAL <> '')  inner join PESSOA pessoaalia2_ on filialalia1_.OID=pessoaalia2_.OID inner join ADITIVO aditivoali3_ on pessoaalia2_.OID=aditivoali3_.RITEM WHERE"))
                    return sql.Insert(sql.Length, " OPTION(RECOMPILE)");
                return sql;
            }
            catch (Exception)
            {
                // If anything fails while matching or inserting, the original SQL is returned so
                // statement preparation still goes ahead.
                return sql;
            }
        }
    }
}
