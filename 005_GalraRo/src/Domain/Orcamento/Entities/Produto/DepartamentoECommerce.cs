/*
 * Persisted entity with a category id, Codigo, platform id and Nome. It declares no Id property of
 * its own and has no behaviour.
 */
using GalraRo.Repositorios.Produto;
using GalraRo.Spring.Data;

namespace GalraRo.Domain.Orcamento.Entities.Produto
{
    public class DepartamentoECommerce : DomainBaseRepository<DepartamentoECommerce, IDepartamentoECommerceRepository>
    {
        public virtual int IdCategoria { get; set; }
        public virtual int Codigo { get; set; }
        public virtual int OidPlataforma { get; set; }
        public virtual string Nome { get; set; }
    }
}
