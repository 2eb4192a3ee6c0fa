/*
 * Persisted row that pairs a platform id and NomeDocumentoIntegrador with OidFormaDePagar and
 * OidTipoDocumentoOuAdmCartao. It adds no behaviour.
 */
using GalraRo.Domain.Orcamento.Interfaces.Repositories.Financeiro;
using GalraRo.Spring.Data;

namespace GalraRo.Domain.Orcamento.Entities.NH.Financeiro
{
    public class TipoPagamentoECommerce : DomainBaseRepository<TipoPagamentoECommerce, ITipoPagamentoECommerceRepository>
    {
        public virtual int Id { get; set; }
        public virtual int OidPlataforma { get; set; }
        public virtual string NomeDocumentoIntegrador { get; set; }
        public virtual int OidFormaDePagar { get; set; }
        public virtual int OidTipoDocumentoOuAdmCartao { get; set; }
    }
}
