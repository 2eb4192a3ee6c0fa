using FluentNHibernate.Mapping;
using GalraRo.Entidades.Seguranca;

namespace GalraRo.Seguranca.Repositorios.Mapeamentos
{
    /// <summary>
    /// Mapeamento da classe Modulo do mapa lógico para o físico onde se encontra as propriedades e seus relacionamentos com as tabelas do Banco dd dados.
    /// </summary>
    public class ModuloMap : ClassMap<Modulo>
    {
        public ModuloMap()
        {
            #region Schema
            Schema("web"); 
            #endregion

            #region Id
            Id(x => x.Codigo); 
            #endregion

            #region Map
            Map(x => x.Nome);
            Map(x => x.NomeApresentacao);
            Map(x => x.Descricao); 
            #endregion

            #region HasMany
            // Inverse, so Funcionalidade.Modulo sets CodigoModulo. Deleting a module deletes its
            // features and, through their own cascade, their actions. The list loads lazily and is
            // ordered by Descricao.
            HasMany(x => x.Funcionalidades).LazyLoad().Fetch.Select()
                .Inverse()
                .Cascade.AllDeleteOrphan().OrderBy("Descricao").KeyColumn("CodigoModulo"); 
            #endregion
        }
    }
}
