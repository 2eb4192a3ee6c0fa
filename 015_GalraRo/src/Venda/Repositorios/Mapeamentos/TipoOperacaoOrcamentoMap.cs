/*
 * Maps TipoOperacaoOrcamento as a subclass whose rows are identified by the discriminator value
 * FenixConfig.Sistema, read when the mapping is built.
 */
using FluentNHibernate.Mapping;
using GalraRo.Core;
using GalraRo.Entidades.Venda.Orcamento;

namespace GalraRo.Venda.Repositorios.Mapeamentos
{
    public class TipoOperacaoOrcamentoMap : SubclassMap<TipoOperacaoOrcamento>
    {
        public TipoOperacaoOrcamentoMap()
        {
            #region " ::: Mapeamento ::: "

            DiscriminatorValue(FenixConfig.Sistema);

            #endregion
        }
    }
}
