/*
 * Persisted entity with Id, Codigo, platform id and Nome. ProdutoECommerce refers to it both by
 * CodigoMarcaECommerce and by a MarcaECommerce reference.
 */
using GalraRo.Repositorios.Produto;
using GalraRo.Spring.Data;

namespace GalraRo.Domain.Orcamento.Entities.Produto
{
    public class MarcaECommerce : DomainBaseRepository<MarcaECommerce, IMarcaECommerceRepository>
    {
        public virtual int Id { get; set; }
        public virtual int Codigo { get; set; }
        public virtual int OidPlataforma { get; set; }
        public virtual string Nome { get; set; }
    }
}
