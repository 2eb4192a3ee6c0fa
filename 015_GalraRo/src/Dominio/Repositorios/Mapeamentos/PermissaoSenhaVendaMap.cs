/*
 * Maps PermissaoSenhaVenda onto PERMISSAOSENHAVENDA, holding a value that links a permission
 * category to a release password.
 */
using GalraRo.Entidades.Comum;
using FluentNHibernate.Mapping;

namespace GalraRo.Dominio.Repositorios.Mapeamentos
{
	public class PermissaoSenhaVendaMap : ClassMap<PermissaoSenhaVenda>
	{
		public PermissaoSenhaVendaMap()
		{
			this.Table("PERMISSAOSENHAVENDA");

			this.DynamicUpdate();

			this.Id(m => m.Id).Column("Id").GeneratedBy.Assigned();

			this.Map(m => m.Valor).Column("SVALOR");

			// Both references are read-only and excluded from INSERT and UPDATE, so changes to
			// Categoria or SenhaLiberacao on the entity are never written.
			this.References(m => m.Categoria, "RPERMISSAO").Not.Insert().Not.Update().LazyLoad().ReadOnly().Fetch.Select();
			this.References(m => m.SenhaLiberacao, "CODSEN").Not.Insert().Not.Update().LazyLoad().ReadOnly().Fetch.Select();
		}
	}
}
