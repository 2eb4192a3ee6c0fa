/*
 * Maps Excluido onto table Excluido, keyed by an OID the application assigns, with the application
 * and user codes as plain columns.
 */
using GalraRo.Entidades.Comum;
using FluentNHibernate.Mapping;

namespace GalraRo.Dominio.Repositorios.Mapeamentos
{
	public class ExcluidoMap : ClassMap<Excluido>
	{
		public ExcluidoMap()
		{
			this.Table("Excluido");

			this.DynamicUpdate();

			this.Id(m => m.Codigo).Column("OID").GeneratedBy.Assigned();
			this.Map(m => m.CodigoAplicativo).Column("RAPLICATIVO");
			this.Map(m => m.CodigoUsuario).Column("EXCLUIDOPOR");
		}
	}
}
