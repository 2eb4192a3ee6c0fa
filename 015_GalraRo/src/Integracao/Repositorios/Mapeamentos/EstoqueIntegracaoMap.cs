/*
 * Maps stock integration snapshots to EstoqueIntegracao. Each row compares an external and an
 * internal quantity for one branch, deposit and product, and stamps the date of each side's
 * update.
 */
using FluentNHibernate.Mapping;
using GalraRo.Domain.Orcamento.Entities.Integracao;

namespace GalraRo.Integracao.Repositorios.Mapeamentos
{
    public class EstoqueintegracaoMap: ClassMap<EstoqueIntegracao>
    {
        public EstoqueintegracaoMap()
        {
            Table("EstoqueIntegracao");
            DynamicUpdate();
            // LazyLoad lets NHibernate hand out proxies of this entity, which load their columns
            // on first access.
            LazyLoad();

            Id(x => x.Id).GeneratedBy.Identity().Column("Id");

            Map(x => x.OidTipoIntegracao).Column("OidTipoIntegracao").Not.Nullable();

            Map(x => x.OidFilial).Column("OidFilial").Not.Nullable();

            // The length limits are 2 characters for the deposit code and 5 for the product code.
            Map(x => x.CodigoDeposito).Column("CodigoDeposito").Length(2);

            Map(x => x.CodigoProduto).Column("CodigoProduto").Length(5);

            // Precision 20 with scale 3 allows up to 17 integer digits and 3 decimals, for example
            // 12345.678.
            Map(x => x.QuantidadeExterna).Column("QuantidadeExterna").Not.Nullable().Precision(20).Scale(3);

            Map(x => x.QuantidadeInterna).Column("QuantidadeInterna").Not.Nullable().Precision(20).Scale(3);

            Map(x => x.DataAtualizacaoInterna).Column("DataAtualizacaoInterna").Not.Nullable();

            Map(x => x.DataAtualizacaoExterna).Column("DataAtualizacaoExterna").Not.Nullable();
        }
    }
}
