/*
 * Maps SenhaLiberacao onto SENHVENCAD with lazy loading and read-write caching, keyed by CODSEN.
 */
using FluentNHibernate.Mapping;

using GalraRo.Entidades.Comum;

namespace GalraRo.Dominio.Repositorios.Mapeamentos
{
    public class SenhaLiberacaoMap : ClassMap<SenhaLiberacao>
	{
        public SenhaLiberacaoMap()
        {
            this.Table("SENHVENCAD");

            this.LazyLoad();
            this.Cache.ReadWrite();

            this.DynamicUpdate();

            this.Id(m => m.Codigo).Column("CODSEN");
			
			this.Map(m => m.Nome).Column("NOMEAUT");
			this.Map(m => m.Senha).Column("SENHA");

            // AutonomiaSenhaVenda is found through the same CODSEN value as the id and is
            // read-only, and neither it nor Permissoes cascades, so saving a password never saves
            // them.
            this.References(m => m.AutonomiaSenhaVenda, "CODSEN").ReadOnly().LazyLoad().Fetch.Select().Cascade.None();
            this.HasMany(m => m.Permissoes).KeyColumn("CODSEN").Inverse().LazyLoad().Fetch.Select().Cascade.None();
        }
    }
}
