using FluentNHibernate.Mapping;
using GalraRo.Domain.Orcamento.Entities.NH.Financeiro.Parcelamento;

namespace GalraRo.Infrastructure.Data.NH.Orcamento.Mappings.Financeiro.Parcelamento
{
    /// <summary>
    /// Classe que faz o mapeamento de uma entidade do tipo
    /// <see cref="CarenciaParcelaPlanoPagamento"/> com o banco.
    /// </summary>
    public class CarenciaParcelaPlanoPagamentoMap : ClassMap<CarenciaParcelaPlanoPagamento>
    {
        /// <summary>
        /// Inicializa a classe de mapeamento de uma entidade do tipo
        /// <see cref="CarenciaParcelaPlanoPagamento"/>.
        /// </summary>
        public CarenciaParcelaPlanoPagamentoMap()
        {
            // Maps grace periods of a plan installment to CARENCIAPARCELA, with an identity key.
            Table("CARENCIAPARCELA");

            DynamicUpdate();
            LazyLoad();

            Id(x => x.Oid).GeneratedBy.Identity().Column("OID");

            // The link to the parent PARCELAPLANO row is written only through this column, because
            // the parent collection is Inverse.
            Map(x => x.OidParcelaPlano).Column("RPARCELAPLANO").Not.Nullable();
            Map(x => x.Dias).Column("DIAS");
            // FATOR1 and FATOR2 are exposed as financing and company factors.
            Map(x => x.FatorFinanceira).Column("FATOR1");
            Map(x => x.FatorEmpresa).Column("FATOR2");
            Map(x => x.TaxaPadraoEmpresa).Column("TAXAPADRAOEMPRESA");
            Map(x => x.PercentualDescontoMaximo).Column("PERCDESCTOMAXIMO");
            Map(x => x.PercenualRetencao).Column("PERCRETENCAO");
        }
    }
}
