using GalraRo.Comum;
using GalraRo.Data;
using GalraRo.Domain.Orcamento.Interfaces.Repositories.Financeiro;
using GalraRo.Entidades.Comum;
using GalraRo.Entidades.Venda;
using GalraRo.Repositorios.Comum;
using GalraRo.Spring.Data;
using Spring.Transaction.Interceptor;

namespace GalraRo.Entidades.Financeiro
{
    /// <summary>
    /// Entidade que relaciona MercadoECommerce com Plano de Pagamento.
    /// </summary>
    public class PlanoDePagamentoECommerce : DomainBaseRepository<PlanoDePagamentoECommerce, IPlanoDePagamentoECommerceRepository>
    {
        #region Propriedades

        /// <summary>
        /// Identificador.
        /// </summary>
        public virtual int Id { get; set; }

        /// <summary>
        /// Mercado Ecommerce.
        /// </summary>
        public virtual MercadoECommerce MercadoECommerce { get; set; }

        /// <summary>
        /// Nome do documento.
        /// </summary>
        public virtual string NomeDocumentoIntegrador { get; set; }

        /// <summary>
        /// Máximo de parcelas.
        /// </summary>
        public virtual int MaximoParcelas { get; set; }

        /// <summary>
        /// Identificador.
        /// </summary>
        public virtual int OidPlanodePagamento { get; set; }

        /// <summary>
        /// Númeo de parcelas do plano de pagamento.
        /// </summary>
        public virtual int QuantidadeParcelasPlano { get; set; }

        /// <summary>
        /// Dias de carência.
        /// </summary>
        public virtual int DiasDeCarencia { get; set; }

        /// <summary>
        /// Identificador de Tipo de documento de frete.
        /// </summary>
        public virtual int OidTipoDocumentoFrete { get; set; }

        /// <summary>
        /// Identificador de Tipo de documento do plano.
        /// </summary>
        public virtual int OidTipoDocumentoPlano { get; set; }

        #endregion
    }
}
