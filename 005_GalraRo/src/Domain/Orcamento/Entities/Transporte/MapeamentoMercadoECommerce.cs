/*
 * Persisted mapping row that pairs ValorIntegrador with ValorCorrespondente. The pair is scoped by
 * integrator id, market id, OidDadoAdicional and OidFilial, and the class has no behaviour.
 */
using GalraRo.Repositorios.Transporte;
using GalraRo.Spring.Data;

namespace GalraRo.Domain.Orcamento.Entities.Transporte
{
    public class MapeamentoMercadoECommerce : DomainBaseRepository<MapeamentoMercadoECommerce, IMapeamentoMercadoECommerceRepository>
    {
        public virtual int Id { get; set; }
        public virtual int OidIntegrador { get; set; }
        public virtual int IdMercado { get; set; }
        public virtual int OidDadoAdicional { get; set; }
        public virtual int OidFilial { get; set; }
        public virtual string ValorIntegrador { get; set; }
        public virtual string ValorCorrespondente { get; set; }
    }
}
