/*
 * Maps Usuario onto the USUARIO table plus two joined tables. ITEM supplies the name and
 * hierarchy, and web.Usuario supplies interface preferences. Both joins are optional outer joins,
 * so a user missing either row still loads.
 */
using FluentNHibernate.Mapping;
using GalraRo.Entidades.Seguranca;

namespace GalraRo.Seguranca.Repositorios.Mapeamentos
{
	public class UsuarioMap : ClassMap<Usuario>
	{
		public UsuarioMap()
		{
			Table("USUARIO");
			LazyLoad();
			// DynamicUpdate makes updates write only the columns that changed.
			DynamicUpdate();
            
			Id(m => m.Codigo, "OID");
			Map(m => m.SenhaCriptografada, "SENHA");
            
			Join("ITEM", j =>
			{
				j.Fetch.Join().Optional();
				j.KeyColumn("OID");

				j.Map(m => m.Nome, "NOME");
				// RESCOPO is mapped three times: here as the writable scalar, below as the
				// read-only parent reference, and as the key of the child collection.
				j.Map(m => m.OidGrupoPrincipal, "RESCOPO");
				// The reference is ReadOnly so it does not write RESCOPO a second time; set
				// OidGrupoPrincipal to change the parent.
				j.References(m => m.UsuarioSuperior, "RESCOPO").ReadOnly().LazyLoad().Fetch.Select();
				j.HasMany(m => m.Usuarios)
					.KeyColumn("RESCOPO")
					.LazyLoad()
					.Fetch.Select()
					.Cascade.AllDeleteOrphan();

				j.Map(m => m.AtualizadoPor, "ATUALIZADOPOR");
			});

			Join("web.Usuario", j =>
			{
				j.Fetch.Join().Optional();
				j.KeyColumn("CodigoUsuario");

				j.Map(m => m.Administrador, "Administrador");
				j.Map(m => m.CorFundo, "CorFundo");
				j.Map(m => m.CorTexto, "CorTexto");
				j.Map(m => m.BarraLateralFixada, "BarraLateralFixada");
				j.Map(m => m.MenuTotalFixado, "MenuTotalFixado");
				j.Map(m => m.MenuInicialFavorito, "MenuInicialFavorito");
			});
		}
	}
}
