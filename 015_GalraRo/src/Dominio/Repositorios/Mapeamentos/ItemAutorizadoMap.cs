/*
 * Maps ItemAutorizado onto ITEMAUTORIZADO, with approver and canceller columns and lazy,
 * non-cascading references to Item and Pessoa.
 */
using GalraRo.Entidades.Comum;
using FluentNHibernate.Mapping;

namespace GalraRo.Dominio.Repositorios.Mapeamentos
{
	public class ItemAutorizadoMap : ClassMap<ItemAutorizado>
	{
		public ItemAutorizadoMap()
		{
			this.Table("ITEMAUTORIZADO");

			this.DynamicUpdate();

			this.Id(m => m.Codigo).Column("OID").GeneratedBy.Assigned();

			// This SQL filter is added to every load of the class, so a row with OID 100000 or
			// lower, such as 99999, is never returned.
			this.Where("OID > 100000");

			this.Map(m => m.AprovadoPor).Column("RAPROVADOPOR");
			this.Map(m => m.CanceladoPor).Column("RCANCELADOPOR");

			// NotFound.Ignore gives null instead of an error when the referenced row is missing or
			// hidden by its own filter.
			this.References(m => m.Item, "RITEM").LazyLoad().Cascade.None().NotFound.Ignore().Fetch.Select();
			this.References(m => m.Pessoa, "RPESSOA").LazyLoad().Cascade.None().NotFound.Ignore().Fetch.Select();

		}
	}
}
