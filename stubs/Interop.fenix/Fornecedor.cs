// Stand-in for fenix.CtrClassConsultaFornecedor, the Fenix system's supplier search over FORNECEDOR_R.
namespace fenix
{
    public class CtrClassConsultaFornecedor : ClasseNegocio
    {
        /// <summary>
        /// One page of the suppliers that hold each filter given (code; name and company name in part and in any case;
        /// document by its digits; state registration; a service provider in the category given), by name.
        /// </summary>
        public string ConsultaFornecedor(string codigo, string nome, string cnpjCpf, string inscricaoEstadual, string razaoSocial,
            bool prestadorDeServicos, string categoriaPrestadorDeServicos) =>
            Listar("select f.oid as \"Codigo\", f.oid::varchar as oid, f.nome, f.identificador as cgc, f.razaosocial as razsoc, f.atualizadoem as \"AtualizadoEm\", " +
                   "(select max(a.svalor) from aditivo a where a.rdefinicao in (3009, 28252) and a.ritem = f.oid) as inscrestadual " +
                   "from fornecedor_r f where f.oid > 7",
                "(coalesce(@p0, '') = '' or q.oid = @p0) and (coalesce(@p1, '') = '' or q.nome ilike '%' || @p1 || '%') " +
                "and (coalesce(@p2, '') = '' or regexp_replace(q.cgc, '[^0-9]', '', 'g') = regexp_replace(@p2, '[^0-9]', '', 'g')) " +
                "and (coalesce(@p3, '') = '' or q.inscrestadual = @p3) and (coalesce(@p4, '') = '' or q.razsoc ilike '%' || @p4 || '%') " +
                "and (not @p5 or coalesce(@p6, '') = '' or exists (select 1 from classificacao c where c.ritem = q.\"Codigo\" and c.rcategoria::varchar = @p6))",
                "q.nome, q.\"Codigo\"", (object)codigo ?? "", (object)nome ?? "", (object)cnpjCpf ?? "", (object)inscricaoEstadual ?? "", (object)razaoSocial ?? "",
                prestadorDeServicos, (object)categoriaPrestadorDeServicos ?? "");
    }
}
