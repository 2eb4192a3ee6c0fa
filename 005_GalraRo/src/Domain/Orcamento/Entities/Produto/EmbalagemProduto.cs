/*
 * Persisted entity that declares no id. It holds a barcode string, the product code as a string, a
 * double Quantidade, an integer ItemVolume, and text volume type and description.
 */
using GalraRo.Domain.Orcamento.Interfaces.Repositories.Produto;
using GalraRo.Spring.Data;

namespace GalraRo.Domain.Orcamento.Entities.Produto
{
    public class EmbalagemProduto : DomainBaseRepository<EmbalagemProduto, IEmbalagemProdutoRepository>
    {
        public virtual string CodigoDeBarras { get; set; }
        public virtual string CodigoProduto { get; set; }
        public virtual double Quantidade { get; set; }
        public virtual int ItemVolume { get; set; }
        public virtual string TipoVolume { get; set; }
        public virtual string Descricao { get; set; }
    }
}
