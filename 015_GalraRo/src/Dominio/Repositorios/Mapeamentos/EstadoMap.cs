/*
 * Maps Estado onto table PROVINCIA_R through Fluent NHibernate, with lazy loading, a read-write
 * second-level cache and lazy references to Item and Pais.
 */
using GalraRo.Entidades.Comum;
using FluentNHibernate.Mapping;

namespace GalraRo.Dominio.Repositorios.Mapeamentos
{   
    public class EstadoMap : ClassMap<Estado> 
    {
        public EstadoMap()
        {
            this.Table("PROVINCIA_R");

            this.DynamicUpdate();
            this.LazyLoad();
            this.Cache.ReadWrite();

            this.Id(m => m.Codigo).Column("OID").GeneratedBy.Assigned();
            this.Map(m => m.Sigla).Column("SIGLA");

			// Item is joined on OID, the same column as the id, so this reference is kept out of
			// INSERT and UPDATE and the column is written only through Codigo.
			this.References(m => m.Item, "OID").Not.Insert().Not.Update().LazyLoad().Fetch.Select();
			this.References(m => m.Pais, "RPAIS").LazyLoad().Fetch.Select();

		}
    }
}
