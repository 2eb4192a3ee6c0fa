/*
 * Persisted link row between a product id and a CategoriaECommerce object, with a Principal flag.
 * ProdutoECommerce.ListaCodigosCategoria reads each linked category's Codigo.
 */
using System;
using GalraRo.Domain.Orcamento.Interfaces.Repositories.Produto;
using GalraRo.Spring.Data;

namespace GalraRo.Domain.Orcamento.Entities.Produto
{
    public class ProdutoCategoriaECommerce : DomainBaseRepository<ProdutoCategoriaECommerce, IProdutoCategoriaECommerceRepository>
    {
        public virtual int Id { get; set; }
        public virtual int IdProdutoECommerce { get; set; }
        public virtual int CodigoMarcaECommerce { get; set; }
        public virtual Boolean Principal { get; set; }
        public virtual CategoriaECommerce CategoriaECommerce { get; set; }
    }
}
