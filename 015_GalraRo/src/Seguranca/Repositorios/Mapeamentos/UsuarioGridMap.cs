using FluentNHibernate.Mapping;
using GalraRo.Entidades.Seguranca;

namespace GalraRo.Seguranca.Repositorios.Mapeamentos
{
    /// <summary>
    /// Mapeamento da classe UsuarioGrid do mapa lógico para o físico onde se encontra as propriedades e seus relacionamentos com as tabelas do Banco dd dados.
    /// </summary>
    public class UsuarioGridMap : ClassMap<UsuarioGrid>
    {
        public UsuarioGridMap()
        {
            Schema("web");
            Table("UsuarioGrid");
            Cache.ReadWrite();
            LazyLoad();
            // Id comes from an identity column and is set on insert.
            Id(x => x.Id).GeneratedBy.Identity().Column("Id");
            References(x => x.Grid).Column("CodigoGrid");
            References(x => x.Usuario).Column("CodigoUsuario");
            // Font size is required. Nothing here makes the grid and user pair unique, and
            // UsuarioGridRepository.Obter takes the first match.
            Map(x => x.TamanhoFonte).Column("TamanhoFonte").Not.Nullable();
        }
    }
}
