using FluentNHibernate.Mapping;
using GalraRo.Domain.Orcamento.Entities.NH.Financeiro;

namespace GalraRo.Infrastructure.Data.NH.Orcamento.Mappings.Financeiro
{
    /// <summary>
    /// Classe que faz o mapeamento de uma entidade do tipo
    /// <see cref="TipoPagamentoECommerce"/> com o banco.
    /// </summary>
    public class TipoPagamentoECommerceMap : ClassMap<TipoPagamentoECommerce>
    {
        /// <summary>
        /// Inicializa a classe de mapeamento de uma entidade do
        /// tipo <see cref="TipoPagamentoECommerce"/>.
        /// </summary>
        public TipoPagamentoECommerceMap()
        {
            // Maps online-store payment types to TIPO_PAGAMENTO_ECOMMERCE; all four mapped columns
            // are required.
            this.Table("TIPO_PAGAMENTO_ECOMMERCE");

            this.DynamicUpdate();

            Id(x => x.Id).Column("ID");

            Map(x => x.OidPlataforma).Column("RPLATAFORMA").Not.Nullable();
            Map(x => x.NomeDocumentoIntegrador).Column("IDENTIFICADOR").Not.Nullable();
            // RITEM holds either a document type or a card administrator oid, going by the
            // property name.
            Map(x => x.OidTipoDocumentoOuAdmCartao).Column("RITEM").Not.Nullable();
            Map(x => x.OidFormaDePagar).Column("RFORMADEPAGAR").Not.Nullable();
        }
    }
}
