using FluentNHibernate.Mapping;
using GalraRo.Entidades.Seguranca;

namespace GalraRo.Seguranca.Repositorios.Mapeamentos
{
    /// <summary>
    /// Mapeamento da classe Funcionalidade do mapa lógico para o físico onde se encontra as propriedades e seus relacionamentos com as tabelas do Banco dd dados.
    /// </summary>
    public class FuncionalidadeMap : ClassMap<Funcionalidade>
    {
        public FuncionalidadeMap()
        {
            #region Schema
            Schema("web"); 
            #endregion

            #region Id
            Id(x => x.Codigo); 
            #endregion

            #region Map
            Map(x => x.Descricao);
            Map(x => x.Sigla); 
            #endregion

            #region References/HasMany
            References(x => x.Modulo, "CodigoModulo").LazyLoad().Fetch.Select();
            // This side is not marked Inverse, so it writes CodigoFuncionalidade on each Acao. An
            // Acao removed from the list is deleted. The list loads lazily and is ordered by
            // Descricao.
            HasMany(x => x.Acoes).Fetch.Select().Cascade.AllDeleteOrphan().OrderBy("Descricao").LazyLoad().KeyColumn("CodigoFuncionalidade"); 
            #endregion
        }
    }
}
