/*
 * Persisted entity with Id, Codigo, platform id and Nome. IdCategoriaPai is kept as a plain int
 * rather than an object reference.
 */
using GalraRo.Repositorios.Produto;
using GalraRo.Spring.Data;

namespace GalraRo.Domain.Orcamento.Entities.Produto
{
    public class CategoriaECommerce : DomainBaseRepository<CategoriaECommerce, ICategoriaECommerceRepository>
    {
        public virtual int Id { get; set; }
        public virtual int Codigo { get; set; }

        public virtual int OidPlataforma { get; set; }

        public virtual string Nome { get; set; }

        public virtual int IdCategoriaPai { get; set; }
    }

}
