using FluentNHibernate.Mapping;
using GalraRo.Entidades.Seguranca;

namespace GalraRo.Seguranca.Repositorios.Mapeamentos
{
    /// <summary>
    /// Mapeamento da classe ColunaGrid do mapa lógico para o físico onde se encontra as propriedades e seus relacionamentos com as tabelas do Banco dd dados.
    /// </summary>
    public class ColunaGridMap : ClassMap<ColunaGrid>
    {
        public ColunaGridMap()
        {
            Schema("web");
            // Entries are kept in the second-level cache with read-write concurrency.
            Cache.ReadWrite();
            Id(x => x.Codigo);
            Map(x => x.Nome);
            // A column must always have a grid. The grid is loaded by a separate select only when
            // first touched.
            References(x => x.Grid, "CodigoGrid").LazyLoad().Fetch.Select().Not.Nullable();
        }
    }
}
