// Stand-in for the Fenix system's product enquiry classes (ctrClassConsultaDisponibilidade, CtrClassConsultaSimilares, ctrClassConsultarSistemaTintometrico, ConsultaTributacaoProduto): read from CATEGORIA_R, PRODUTOCAD, CLASSIFCAD, COMPLEMENTOPRODUTO, CLAFISCCAD and TABMENSCAD.
namespace fenix
{
    public class ctrClassConsultaDisponibilidade : ClasseNegocio
    {
        /// <summary>The purchase availabilities: the categories named DISPONIBILIDADE_DE_COMPRA_..., as the program's Produto reads them.</summary>
        public string Consultar() =>
            LerLista("select oid::varchar as oid, nome, 0 as selecionado from categoria_r where oid > 7 and nomeinterno like 'DISPONIBILIDADE\\_DE\\_COMPRA%' order by nome");
    }

    public class CtrClassConsultaSimilares : ClasseNegocio
    {
        /// <summary>One page of the other products of the product's class, when its class takes similar ones (CLASSIFCAD.SIMILARIDADE).</summary>
        public string ConsultaSimilares(string codigoProduto) =>
            Listar("select s.codpro, s.descr, s.precoven, s.unid1 as und, s.unid1, f.nome as nomefor " +
                   "from produtocad p join classifcad c on c.clasprod = p.clasprod and coalesce(c.similaridade, 0) > 0 " +
                   "join produtocad s on s.clasprod = p.clasprod and s.codpro <> p.codpro left join fornecedor_r f on f.oid = s.codfor " +
                   "where p.codpro = @p0", null, "q.descr, q.codpro", codigoProduto);
    }

    public class ctrClassConsultarSistemaTintometrico : ClasseNegocio
    {
        /// <summary>Kept as handed in ("3" from the program): its kinds are not known here.</summary>
        public string cTipoConsulta { get; set; }

        /// <summary>The tint systems: the categories that products name as theirs (COMPLEMENTOPRODUTO.SISTEMATINTOMETRICO).</summary>
        public string Consultar() =>
            LerLista("select c.oid, c.nome as descricao from categoria_r c where c.oid in (select sistematintometrico from complementoproduto) order by c.nome");
    }

    public class ConsultaTributacaoProduto : ClasseNegocio
    {
        public string cFiltroCodigoProduto { get; set; }
        public int nFiltroCodigoFilial { get; set; }
        public int nFiltroCodigoTPO { get; set; }
        public int nFiltroCodigoCliente { get; set; }

        /// <summary>
        /// The product's taxes as its own rows hold them: ICMS rate (PRODUTOCAD), fiscal class, IPI rate, tax
        /// substitution and message (CLAFISCCAD, TABMENSCAD). Branch, operation and customer are kept but change nothing:
        /// the stand-in has no tax rules by state.
        /// </summary>
        public string Consultar() =>
            LerObjeto("select coalesce(f.clasfiscal, p.cf) as \"ClassificaoFiscal\", coalesce(p.aliqicms, 0) as \"AliquotaIcmsContribuinte\", " +
                      "coalesce(p.aliqicms, 0) as \"AliquotaIcmsNaoContribuinte\", coalesce(f.percipi, 0) as \"AliquotaIpi\", " +
                      "m.cm as \"CodigoMensagemContribuinte\", m.cm as \"CodigoMensagemNaoContribuinte\", " +
                      "m.discrmens as \"DescricaoMensagemContribuinte\", m.discrmens as \"DescricaoMensagemNaoContribuinte\", " +
                      "case when coalesce(f.substrib, 0) > 0 then 'S' else 'N' end as \"TemSubstituicaoTributariaSaida\" " +
                      "from produtocad p left join clafisccad f on f.cf = p.cf left join tabmenscad m on m.cm = coalesce(p.cm, f.cm) where p.codpro = @p0",
                cFiltroCodigoProduto);
    }
}
