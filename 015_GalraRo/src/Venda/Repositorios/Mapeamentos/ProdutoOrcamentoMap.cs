/*
 * Maps ProdutoOrcamento as a subclass whose rows are identified by the discriminator value
 * FenixConfig.Sistema, read when the mapping is built.
 */
using FluentNHibernate.Mapping;
using GalraRo.Core;
using GalraRo.Entidades.Venda.Orcamento;

namespace GalraRo.Venda.Repositorios.Mapeamentos
{
    public class ProdutoOrcamentoMap : SubclassMap<ProdutoOrcamento>
    {
        public ProdutoOrcamentoMap()
        {
            #region " ::: Mapeamento ::: "

            DiscriminatorValue(FenixConfig.Sistema);

            #endregion
        }
    }
}
