/*
 * Maps Pais onto table PAIS with lazy loading and read-write caching, storing the dialing code and
 * abbreviation.
 */
using GalraRo.Entidades.Comum;
using FluentNHibernate.Mapping;

namespace GalraRo.Dominio.Repositorios.Mapeamentos
{
	public class PaisMap : ClassMap<Pais>
	{
		public PaisMap()
		{
			this.Table("PAIS");
			
			this.DynamicUpdate();
			this.LazyLoad();

			this.Cache.ReadWrite();


			this.Id(m => m.Codigo).Column("OID").GeneratedBy.Assigned();
			this.Map(m => m.DDI).Column("DDI");
			this.Map(m => m.Sigla).Column("SIGLA");
			// Item shares the OID key column, so it is never inserted or updated from here.
			this.References(m => m.Item, "OID").Not.Insert().Not.Update().LazyLoad().Fetch.Select();

		}
	}
}
