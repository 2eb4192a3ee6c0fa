/*
 * Maps operation types onto TPO_R and wires lazily loaded collections for linked branches,
 * hierarchy entries and interferences. The NHibernate discriminator is fixed to the configured
 * system, so the subclass matching that system is loaded.
 */
using FluentNHibernate.Mapping;
using GalraRo.Core;
using GalraRo.Entidades.Comum;
using GalraRo.Entidades.Empresa;
using System.Linq;

namespace GalraRo.Dominio.Repositorios.Mapeamentos.TpO
{
    public class TipoOperacaoMap : ClassMap<TipoOperacao>
    {
        public TipoOperacaoMap()
        {
            this.Table("TPO_R");
            this.Id(m => m.Oid, "OID");
            // The formula yields the same quoted FenixConfig.Sistema literal for every row, so no
            // real column is read, and the empty column name is replaced by the formula.
            this.DiscriminateSubClassesOnColumn(string.Empty).Formula("'" + FenixConfig.Sistema + "'");

            this.Map(m => m.Codigo, "CODIGO");
            this.Map(m => m.Nome, "NOME");
            this.Map(m => m.HierarquiaMascara, "HIERARQUIAMASCARA");
            this.Map(m => m.HierarquiaNumero, "HIERARQUIANUMERO");
            this.Map(m => m.AceitaLancamento, "ACEITALANCAMENTO");
            // ReadOnly leaves ATUALIZADOEM out of inserts and updates, so its value is only read
            // back.
            this.Map(m => m.AtualizadoEm, "ATUALIZADOEM").ReadOnly();

            // The UTILIZACAO link rows are removed when a branch leaves the collection or the
            // operation type is deleted; the shared branches themselves are kept.
            this.HasManyToMany(m => m.Filiais)
                .Table("UTILIZACAO").ParentKeyColumn("RITEM").ChildKeyColumn("RUTILIZADO")
                .Fetch.Select().LazyLoad()
                .Cascade.SaveUpdate();

            // Ascendant and descendant entries are keyed by RSUPER and RSUB respectively. With
            // AllDeleteOrphan, entries removed from either collection are deleted rather than just
            // unlinked.
            this.HasMany(m => m.TiposOperacaoAscendentes)
                .KeyColumn("RSUPER")
                .Fetch.Select().LazyLoad()
                .Cascade.AllDeleteOrphan();

            this.HasMany(m => m.TiposOperacaoDescendentes)
                .KeyColumn("RSUB")
                .Fetch.Select().LazyLoad()
                .Cascade.AllDeleteOrphan();

            this.HasMany(m => m.Interferencias)
                .KeyColumn("RTPO")
                .Fetch.Select().LazyLoad()
                .Cascade.AllDeleteOrphan();
        }
    }
}
