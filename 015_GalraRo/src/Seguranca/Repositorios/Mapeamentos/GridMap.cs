using FluentNHibernate.Mapping;
using GalraRo.Entidades.Seguranca;

namespace GalraRo.Seguranca.Repositorios.Mapeamentos
{
    /// <summary>
    /// Mapeamento da classe Grid do mapa lógico para o físico onde se encontra as propriedades e seus relacionamentos com as tabelas do Banco dd dados.
    /// </summary>
    public class GridMap : ClassMap<Grid>
    {
        public GridMap()
        {
            #region Schema
            Schema("web"); 
            #endregion

            #region Id
            Id(x => x.Codigo); 
            #endregion

            #region Class
            Cache.ReadWrite(); 
            #endregion

            #region Map
            Map(x => x.Nome);
            Map(x => x.Modulo);
            #endregion

            #region HasMany
            // Inverse means ColunaGrid.Grid owns the CodigoGrid key. Saving or deleting a grid
            // cascades to its columns, and a column dropped from the list is deleted.
            HasMany(x => x.Colunas)
                .Fetch.Select().Inverse()
                .Cascade.AllDeleteOrphan().KeyColumn("CodigoGrid").LazyLoad();

            // The same rule applies to per-user settings: deleting a grid removes every
            // UsuarioGrid row for it.
            HasMany(x => x.UsuarioGrids)
                .Fetch.Select().Inverse()
                .Cascade.AllDeleteOrphan().KeyColumn("CodigoGrid").LazyLoad();
            #endregion
        }
    }
}
