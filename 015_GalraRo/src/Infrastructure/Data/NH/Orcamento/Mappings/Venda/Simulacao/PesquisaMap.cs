/*
 * Maps Pesquisa onto table PESQUISA, with an application-assigned Oid and read-write second-level
 * caching, and hides rows with OID 7 or lower. Every other member is a flat column: four
 * R-prefixed columns, values such as VALORCUSTO and VALORVENDA, dates, and flags. No references to
 * other entities are mapped.
 */
using FluentNHibernate.Mapping;
using GalraRo.Entidades.Venda.SimulacaoPreco;


namespace GalraRo.Infrastructure.Data.NH.Orcamento.Mappings.Venda.Simulacao
{
    public class PesquisaMap : ClassMap<Pesquisa>
    {
        public PesquisaMap()
        {
            Table("PESQUISA");
            DynamicUpdate();
            LazyLoad();
            Cache.ReadWrite();
            // No column is named, so the identifier column takes the property name Oid. The
            // application must set it before saving.
            Id(x => x.Oid).GeneratedBy.Assigned();
            Where("OID > 7");

            // These four are declared not-null and are stored as plain values rather than
            // references, so NHibernate loads no related rows for them.
            Map(x => x.OidFornecedor)
                .Column("RFORNECEDOR")
                .Not.Nullable();
            Map(x => x.OidInsumo)
                .Column("RINSUMO")
                .Not.Nullable();
            Map(x => x.OidFormaDePagar)
                .Column("RFORMADEPAGAR")
                .Not.Nullable();
            Map(x => x.OidUnidade)
                .Column("RUNIDADE")
                .Not.Nullable();
            Map(x => x.CriadoEm)
                .Column("CRIADOEM");
            Map(x => x.Validade)
                .Column("VALIDADE");
            Map(x => x.PrazoEntrega)
                .Column("PRAZOENTREGA");
            Map(x => x.QuantidadeMinima)
                .Column("QUANTIDADEMINIMA");
            Map(x => x.ValorCusto)
                .Column("VALORCUSTO");
            Map(x => x.ValorFornecedor)
                .Column("VALORFORNECEDOR");
            Map(x => x.ValorCompra)
                .Column("VALORCOMPRA");
            Map(x => x.ValorVenda)
                .Column("VALORVENDA");
            Map(x => x.ValorMargemZero)
                .Column("VALORMARGEMZERO");
            Map(x => x.DescricaoInsumo)
                .Column("DESCRICAOINSUMO");
            Map(x => x.CodigoInsumo)
                .Column("CODIGOINSUMO");
            Map(x => x.Oficial)
                .Column("OFICIAL");
            Map(x => x.CodigoExterno)
                .Column("CODIGOEXTERNO");
            Map(x => x.PrecoListaComIpi)
                .Column("PRECOLISTACOMIPI");
            Map(x => x.TemSubstituicao)
                .Column("TEMSUBSTITUICAO");
            // Here the property names are longer than their columns: ValorSubstituicaoTributaria
            // maps to VALORSUBSTTRIB and ValorTributacaoAntecipada to VALTRIBANTECIPADA.
            Map(x => x.ValorSubstituicaoTributaria)
                .Column("VALORSUBSTTRIB");
            Map(x => x.ValorTributacaoAntecipada)
                .Column("VALTRIBANTECIPADA");
            // Besides the four R-prefixed columns above, PESQUISANF and NUMORD are the only other
            // not-null columns.
            Map(x => x.PesquisaNf)
                .Column("PESQUISANF")
                .Not.Nullable();
            Map(x => x.CodigoFilial)
                .Column("FILIAL");
            Map(x => x.NumeroOrdem)
                .Column("NUMORD")
                .Not.Nullable();
            Map(x => x.Negociacao)
                .Column("NEGOCIACAO");
            Map(x => x.Desativada)
                .Column("Desativada");
        }
    }
}
