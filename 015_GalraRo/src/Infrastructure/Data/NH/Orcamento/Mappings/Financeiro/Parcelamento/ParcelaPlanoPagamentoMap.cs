using FluentNHibernate.Mapping;
using GalraRo.Domain.Orcamento.Entities.NH.Financeiro.Parcelamento;

namespace GalraRo.Infrastructure.Data.NH.Orcamento.Mappings.Financeiro.Parcelamento
{
    /// <summary>
    /// Classe que faz o mapeamento de uma entidade do tipo
    /// <see cref="ParcelaPlanoPagamento"/> com o banco.
    /// </summary>
    public class ParcelaPlanoPagamentoMap : ClassMap<ParcelaPlanoPagamento>
    {
        /// <summary>
        /// Inicializa a classe de mapeamento de uma entidade do tipo
        /// <see cref="ParcelaPlanoPagamento"/>.
        /// </summary>
        public ParcelaPlanoPagamentoMap()
        {
            // Maps plan installments to PARCELAPLANO with application-assigned keys.
            Table("PARCELAPLANO");

            DynamicUpdate();
            LazyLoad();

            // Rows with Oid of 100000 or below are filtered out, the same threshold used for
            // PARCELA.
            Where("Oid > 100000");

            Id(x => x.Oid).Column("OID").GeneratedBy.Assigned();

            Map(x => x.OidPlanoDePagamento).Column("RPLANODEPAGAMENTO").Not.Nullable();
            Map(x => x.Nome).Column("NOME");
            Map(x => x.FatorEntrada).Column("FATORENTRADA");
            Map(x => x.TaxaMes1).Column("TAXAMES1");
            Map(x => x.TaxaAno1).Column("TAXAANO1");
            Map(x => x.ValorMinimo).Column("VALORMINIMO");
            Map(x => x.TaxaMes2).Column("TAXAMES2");
            Map(x => x.TaxaAno2).Column("TAXAANO2");
            Map(x => x.ValorMaximo).Column("VALORMAXIMO");

            // Grace periods load eagerly with a separate select for each installment. Inverse with
            // no cascade means saving an installment never saves or relinks its grace periods.
            HasMany(x => x.Carencias)
                .KeyColumn("RPARCELAPLANO").Not.LazyLoad().NotFound.Ignore()
                .Cascade.None().Inverse().Fetch.Select();
        }
    }
}
