/*
 * Maps CorProduto onto table ComponenteFormula, keyed by CODCOMPONENTE.
 */
using FluentNHibernate.Mapping;
using GalraRo.Entidades.Produto;

namespace GalraRo.Infrastructure.Data.NH.Orcamento.Mappings.Produto
{
    class CorProdutoMap : ClassMap<CorProduto>
    {
        public CorProdutoMap()
        {
            Table("ComponenteFormula");
            LazyLoad();
            // When a second-level cache is configured, entities are kept in it with a read-write
            // strategy that stays consistent with updates made through NHibernate.
            Cache.ReadWrite();
            DynamicUpdate();


            Id(m => m.Codigo, "CODCOMPONENTE");
            Map(m => m.CodigoExterno, "codcomponenteexterno");
            Map(m => m.CodigoExterno2, "codcomponenteexterno2");
            Map(m => m.ExigeFundoLoc, "exigefundoloc");
            Map(m => m.Inativo, "inativo");
            Map(m => m.Nome, "nomecomponente");
            Map(m => m.TipoComponente, "tipocomponente");
        }
    }
}
