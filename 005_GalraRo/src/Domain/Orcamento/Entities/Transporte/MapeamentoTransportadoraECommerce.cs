/*
 * Persisted mapping row that pairs NomeTransportadoraNoIntegrador with CodigoTransportadoraNoERP.
 * It is scoped by platform id, OidDadoAdicional and OidFilial, and adds no behaviour.
 */
using GalraRo.Repositorios.Transporte;
using GalraRo.Spring.Data;

namespace GalraRo.Domain.Orcamento.Entities.Transporte
{
    public class MapeamentoTransportadoraECommerce : DomainBaseRepository<MapeamentoTransportadoraECommerce, IMapeamentoTransportadoraECommerceRepository>
    {
        public virtual int Id { get; set; }
        public virtual int OidPlataforma { get; set; }
        public virtual int OidDadoAdicional { get; set; }
        public virtual int OidFilial { get; set; }
        public virtual string NomeTransportadoraNoIntegrador { get; set; }
        public virtual string CodigoTransportadoraNoERP { get; set; }
    }
}
