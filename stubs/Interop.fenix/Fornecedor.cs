// Stand-in for the Fenix system's supplier classes: fenix.CtrClassConsultaFornecedor, the supplier search over FORNECEDOR_R, and CtrClassConsultaPedidoFornecedor, the supplier orders of a product (PEDIFORCAD, ITEMFORCAD).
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

    public class CtrClassConsultaPedidoFornecedor : ClasseNegocio
    {
        /// <summary>
        /// One page of the supplier orders (PEDIFORCAD) that still have the product to receive (ITEMFORCAD QUANT - QUANTREC),
        /// the product by its code or internal code, in the branch and of the order number when given; by expected receipt.
        /// </summary>
        public string ConsultaPedidoFornecedor(string codigoProduto, string codigoFilial, int numeroPedido, string codigoInterno) =>
            Listar("select p.numped, p.codfor, f.nome, p.dtpedido, coalesce(min(i.dtprevrec), p.dtprevrec) as dtprevrec, " +
                   "sum(coalesce(i.quant, 0) - coalesce(i.quantrec, 0)) as naoentr " +
                   "from itemforcad i join pediforcad p on p.numped = i.numped join produtocad pr on pr.codpro = i.codpro left join fornecedor_r f on f.oid = p.codfor " +
                   "where (coalesce(@p0, '') = '' or i.codpro = @p0) and (coalesce(@p3, '') = '' or pr.codinterno = @p3) " +
                   "and (coalesce(@p1, '') = '' or p.filial = @p1) and (@p2 <= 0 or p.numped = @p2) " +
                   "group by p.numped, p.codfor, f.nome, p.dtpedido, p.dtprevrec having sum(coalesce(i.quant, 0) - coalesce(i.quantrec, 0)) > 0",
                null, "q.dtprevrec, q.numped", codigoProduto, codigoFilial, numeroPedido, codigoInterno);
    }
}
