/*
 * Maps Item onto table ITEM with lazy loading, read-write caching and audit columns for creation
 * and update.
 */
using GalraRo.Entidades.Comum;
using FluentNHibernate.Mapping;

namespace GalraRo.Dominio.Repositorios.Mapeamentos
{
	public class ItemMap : ClassMap<Item>
	{
		public ItemMap()
		{
			this.Table("ITEM");

			this.DynamicUpdate();
			this.LazyLoad();

			this.Id(m => m.Codigo).Column("OID").GeneratedBy.Assigned();

			// Every load applies this filter, so rows with OID 1 through 7 or a nonzero EXCLUIDO
			// never come back, and references to them find nothing.
			this.Where("OID > 7 AND EXCLUIDO = 0");

			this.Cache.ReadWrite();

			this.Map(m => m.Nome).Column("NOME");
			this.Map(m => m.AtualizadoEm).Column("ATUALIZADOEM");
			this.Map(m => m.AtualizadoPor).Column("ATUALIZADOPOR");
			this.Map(m => m.CriadoEm).Column("CRIADOEM");
			this.Map(m => m.CriadoPor).Column("CRIADOPOR");
			this.Map(m => m.Escopo).Column("RESCOPO");

			this.Map(m => m.CID).Column("CID");
			this.Map(m => m.CodigoItem).Column("CODIGO");
			this.Map(m => m.Observacao).Column("OBSERVACAO");
		}
	}
}
