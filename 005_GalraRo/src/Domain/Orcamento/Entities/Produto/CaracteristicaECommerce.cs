/*
 * Persisted entity holding an Id, a platform id, an integer Codigo and a Nome. It adds nothing to
 * the base repository class.
 */
using GalraRo.Domain.Orcamento.Interfaces.Repositories.Produto;
using GalraRo.Spring.Data;

namespace GalraRo.Domain.Orcamento.Entities.Produto
{
    public class CaracteristicaECommerce : DomainBaseRepository<CaracteristicaECommerce, ICaracteristicaECommerceRepository>
    {
        public virtual int Id { get; set; }

        public virtual int OidPlataforma { get; set; }

        public virtual int Codigo { get; set; }

        public virtual string Nome { get; set; }
    }
}
