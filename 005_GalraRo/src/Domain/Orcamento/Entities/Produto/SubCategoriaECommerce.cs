/*
 * Persisted entity with Id, Codigo, platform id and Nome. ProdutoECommerce holds one as its
 * SubCategoriaECommerce reference.
 */
using GalraRo.Repositorios.Produto;
using GalraRo.Spring.Data;

namespace GalraRo.Domain.Orcamento.Entities.Produto
{
    public class SubCategoriaECommerce : DomainBaseRepository<SubCategoriaECommerce, ISubCategoriaECommerceRepository>
    {
        public virtual int Id { get; set; }
        public virtual int Codigo { get; set; }
        public virtual int OidPlataforma { get; set; }
        public virtual string Nome { get; set; }
    }
}
