using FluentNHibernate.Mapping;
using GalraRo.Entidades.Seguranca;

namespace GalraRo.Seguranca.Repositorios.Mapeamentos
{
    /// <summary>
    /// Mapeamento da classe UsuarioColunaGrid do mapa lógico para o físico onde se encontra as propriedades e seus relacionamentos com as tabelas do Banco dd dados.
    /// </summary>
    public class UsuarioColunaGridMap : ClassMap<UsuarioColunaGrid>
    {
        public UsuarioColunaGridMap()
        {
            Schema("web");

            #region Clave Compuesta

            // The key is the column plus the user code, so each user has at most one row per grid
            // column. Selecionada holds that user's choice for the column.
            CompositeId()
                .KeyReference(x => x.Coluna, new string[] { "CodigoColunaGrid" })
                .KeyProperty(x => x.CodigoUsuario);
            #endregion

            Cache.ReadWrite();
            Map(m => m.Selecionada).Column("Selecionada");
        }
    }
}
