using FluentNHibernate.Mapping;
using GalraRo.Entidades.Comum;
using GalraRo.Entidades.Financeiro;

namespace GalraRo.Infrastructure.Data.NH.Orcamento.Mappings.Financeiro
{
    /// <summary>
    /// Classe que faz o mapeamento de uma entidade do tipo
    /// <see cref="PlanoDePagamentoECommerce"/> com o banco.
    /// </summary>
    public class PlanoDePagamentoECommerceMap : ClassMap<PlanoDePagamentoECommerce>
    {
        /// <summary>
        /// Inicializa a classe de mapeamento de uma entidade do tipo
        /// <see cref="PlanoDePagamentoECommerce"/>.
        /// </summary>
        public PlanoDePagamentoECommerceMap()
        {
            // Maps online-store payment plans to MERCADO_PLANO_ECOMMERCE.
            Table("MERCADO_PLANO_ECOMMERCE");

            DynamicUpdate();

            // No generator is set for the Id, so NHibernate's default generator applies.
            Id(x => x.Id).Column("ID");

            Map(x => x.NomeDocumentoIntegrador).Column("TIPODOCUMENTOECOMMERCE").Not.Nullable();
            Map(x => x.MaximoParcelas).Column("MAXIMOPARCELAS").Not.Nullable();
            Map(x => x.OidPlanodePagamento).Column("RPLANODEPAGAMENTO").Not.Nullable();
            Map(x => x.QuantidadeParcelasPlano).Column("PARCELAPLANO").Not.Nullable();
            Map(x => x.DiasDeCarencia).Column("CARENCIAPARCELA").Not.Nullable();
            Map(x => x.OidTipoDocumentoFrete).Column("RTIPODOCUMENTOFRETE").Not.Nullable();

            // The market is read-only from this side: RMERCADO is never written through this
            // reference, and it loads in a separate select on first access.
            References(m => m.MercadoECommerce, "RMERCADO").ReadOnly().LazyLoad().Fetch.Select();
        }
    }
}
