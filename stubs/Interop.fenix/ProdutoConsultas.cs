// Stand-in for the Fenix system's product search classes (CtrClassPesquisarClasseProduto, CtrClassConsultaAgregados, CtrClassConsultaOrcamentosPendentes, ctrClassConsultaServico, ProdutoTinta): read from CLASSIFCAD, PRODUTOAGREGADO, PRODUTOCAD, ITEMFILEST, PEDICLICAD, ITEMCLICAD, COMPLEMENTOPRODUTO and COMPONENTEFORMULA.
namespace fenix
{
    public class CtrClassPesquisarClasseProduto : ClasseNegocio
    {
        /// <summary>One page of the product classes (CLASSIFCAD) by name; page 0 gives them all, as the program's ListarClasses asks.</summary>
        public string Pesquisar()
        {
            if (nNumeroDaPagina <= 0)
                nTamanhoDaPagina = 0;
            return Listar("select c.clasprod as \"Codigo\", c.clasprod, c.descr, c.descr as nome, c.anal as \"Analitico\", c.sainalista as \"SaiNaLista\", " +
                          "c.ativa as \"Ativa\", c.similaridade as \"Similaridade\", c.descrdetalhada as \"DescricaoDetalhada\", c.id as \"Id\" from classifcad c",
                null, "q.descr, q.clasprod");
        }
    }

    public class CtrClassConsultaAgregados : ClasseNegocio
    {
        /// <summary>One page of the products aggregated to the product (PRODUTOAGREGADO) with their quantity, price and unit, by description.</summary>
        public string ConsultaAgregados(string codigoProduto) =>
            Listar("select s.codpro, s.descr, coalesce(s.precoven, 0) as \"Preco\", coalesce(a.quantidade, 0) as \"Quantidade\", a.codprosuper as produto, s.unid1 as und " +
                   "from produtoagregado a join produtocad s on s.codpro = a.codprosub where a.codprosuper = @p0",
                null, "q.descr, q.codpro", codigoProduto);
    }

    public class CtrClassConsultaOrcamentosPendentes : ClasseNegocio
    {
        /// <summary>
        /// One page of the customers' orders (PEDICLICAD) neither invoiced nor cancelled that still have the product to
        /// deliver in the branch (ITEMCLICAD QUANT - QUANTENT), the branch left out when none is given; by expected delivery.
        /// </summary>
        public string ConsultaOrcamentos(string codigoProduto, string codigoFilial) =>
            Listar("select p.numped, p.codclie, p.dtpedido, min(i.dtprevent) as dtprevent, i.filial, min(i.filialretirada) as filialretirada, c.nome, " +
                   "c.razaosocial as razaocli, p.sitven, v.nome as vendedor, sum(coalesce(i.quant, 0) - coalesce(i.quantent, 0)) as naoentr " +
                   "from itemclicad i join pediclicad p on p.numped = i.numped left join cliente_r c on c.oid = p.codclie " +
                   "left join vendedocad v on v.codvend = p.codvend " +
                   "where i.codpro = @p0 and (coalesce(@p1, '') = '' or i.filial = @p1) and coalesce(p.sitven, '') not in ('2', '3') " +
                   "group by p.numped, p.codclie, p.dtpedido, i.filial, c.nome, c.razaosocial, p.sitven, v.nome having sum(coalesce(i.quant, 0) - coalesce(i.quantent, 0)) > 0",
                null, "q.dtprevent, q.numped", codigoProduto, codigoFilial);
    }

    public class ctrClassConsultaServico : ClasseNegocio
    {
        public string cFiltroCodigo { get; set; }
        public string cFiltroDescricao { get; set; }
        public bool lOrdenarPeloCodigo { get; set; }

        /// <summary>
        /// One page of the products out of stock: those no branch holds free (ITEMFILEST QUANT - QUANTRESERV) of, by the
        /// code given and the description in part, by code or by description.
        /// </summary>
        public string Consultar() =>
            Listar("select p.codpro as codigo, p.descr as descricao, coalesce(p.precoven, 0) as precounitario, p.unid1 as unidade, " +
                   "coalesce((select sum(coalesce(e.quant, 0) - coalesce(e.qtdereserv, 0)) from itemfilest e where e.codpro = p.codpro), 0) as \"Quantidade\" from produtocad p",
                "q.\"Quantidade\" <= 0 and (coalesce(@p0, '') = '' or q.codigo = @p0) and (coalesce(@p1, '') = '' or q.descricao ilike '%' || @p1 || '%')",
                lOrdenarPeloCodigo ? "q.codigo" : "q.descricao, q.codigo", cFiltroCodigo, cFiltroDescricao);
    }

    public class ProdutoTinta : ClasseNegocio
    {
        private string _codigoProduto;

        /// <summary>The paint product whose colours are asked for.</summary>
        public object DefinirValor(string codigoProduto) => _codigoProduto = codigoProduto;

        /// <summary>The legend of the colours' auxiliary column: the name of the product's tint system (COMPLEMENTOPRODUTO.SISTEMATINTOMETRICO); empty without one.</summary>
        public string ObterLegendaColunaAuxililarCor() =>
            (string)BancoFenix.Valor(StringConexao, "select c.nome from complementoproduto p join categoria_r c on c.oid = p.sistematintometrico where p.codpro = @p0",
                _codigoProduto) ?? "";

        /// <summary>
        /// One page of the colours (COMPONENTEFORMULA) of the product's component kind (COMPLEMENTOPRODUTO.TIPOCOMPONENTE),
        /// by the maker's code and the name in part when given, by name.
        /// </summary>
        public string ConsultarCor(string codigoCorFabricante, string descricaoCor) =>
            Listar("select f.codcomponente, f.codcomponenteexterno, f.codcomponenteexterno2, f.exigefundoloc, f.inativo, f.nomecomponente, f.tipocomponente " +
                   "from componenteformula f join complementoproduto p on p.tipocomponente = f.tipocomponente where p.codpro = @p0",
                "(coalesce(@p1, '') = '' or q.codcomponenteexterno = @p1) and (coalesce(@p2, '') = '' or q.nomecomponente ilike '%' || @p2 || '%')",
                "q.nomecomponente, q.codcomponente", _codigoProduto, codigoCorFabricante, descricaoCor);
    }
}
