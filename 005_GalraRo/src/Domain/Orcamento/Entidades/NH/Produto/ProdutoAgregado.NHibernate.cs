/*
 * Persistent product-to-product link: it relates a ProdutoSuperior to a Produto with a Quantidade,
 * and reaches storage through its DomainBaseRepository base.
 */
using GalraRo.Spring.Data;

namespace GalraRo.Domain.Orcamento.Entidades.NH.Produto
{
    public class ProdutoAgregado : DomainBaseRepository<ProdutoAgregado, GalraRo.Repositorios.Produto.IProdutoAgregadoRepository>
    {
        public virtual int Id { get; set; }
        public virtual GalraRo.Entidades.Produto.Produto ProdutoSuperior { get; set; }
        public virtual GalraRo.Entidades.Produto.Produto Produto { get; set; }
        public virtual double Quantidade { get; set; }
    }
}
