/*
 * Maps LancamentoCaixa onto LANCHECCXA with its value and payment date. Four references to other
 * entities are each loaded lazily by a separate select.
 */
using FluentNHibernate.Mapping;
using GalraRo.Entidades.Empresa;
using GalraRo.Entidades.Financeiro;
using GalraRo.Entidades.Comum;
using GalraRo.Entidades.Venda;

namespace GalraRo.Financeiro.Repositorios.Mapeamentos
{
    public class LancamentoCaixaMap : ClassMap<LancamentoCaixa>
    {
        public LancamentoCaixaMap()
        {
            Table("LANCHECCXA");
            Id(m => m.Codigo, "IDLANCHEC");

            Map(m => m.Valor, "VALLANC");
            Map(m => m.DataPagamento, "DATALANC");

            // FILIAL is matched against Filial's Codigo property instead of its key.
            // ForeignKey("none") tells NHibernate schema generation to create no constraint for
            // it.
            this.References(m => m.Filial, "FILIAL")
                .PropertyRef("Codigo").ForeignKey("none")
                .LazyLoad()
                .Fetch.Select();

            // Unlike the read-only references in other maps, these set no NotFound.Ignore, so a
            // key without a matching row is not turned into null.
            this.References(m => m.Pedido, "NUMPED")
                .LazyLoad()
                .Fetch.Select();

            this.References(m => m.TipoDocumento, "DOCUMEN")
                .LazyLoad()
                .Fetch.Select();

            this.References(m => m.Venda, "NUMORD")
                .LazyLoad()
                .Fetch.Select();
        }
    }
}
