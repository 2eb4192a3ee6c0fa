/*
 * Maps the Categoria entity to table CATEGORIA_R, with OID as identifier and NOME and CID as
 * columns. Updates write only changed columns, instances load lazily, and entities go through a
 * read-write second-level cache.
 */
using FluentNHibernate.Mapping;
using GalraRo.Entidades.Comum;

namespace GalraRo.Orcamento.Dominio.Repositorio.NH.Mapeamentos
{
    public class CategoriaMap : ClassMap<Categoria>
    {
        public CategoriaMap()
        {
            #region " ::: Mapeamento ::: "

            #region " ::: Propriedades ::: "

            Table("CATEGORIA_R");

            DynamicUpdate();

            LazyLoad();

            Cache.ReadWrite();

            Id(m => m.Codigo, "OID");
            Map(m => m.Nome, "NOME");
            Map(m => m.Cid, "CID");

            #endregion

            #endregion
        }
    }

}
