/*
 * Holds one product line with a ficha number, a product code, a decimal quantity and an optional
 * ItemPedido, and adds no behaviour to its base repository class.
 */
using GalraRo.Integracao.Repositorios;
using GalraRo.Spring.Data;

namespace GalraRo.Domain.Orcamento.Entities.Integracao
{
    public class MuFichaProduto : DomainBaseRepository<MuFichaProduto, IMuFichaProdutoRepository>
    {
        #region Propriedades

        public virtual int Id { get; set; }

        public virtual int Numeroficha { get; set; }

        public virtual string CodigoProduto { get; set; }

        public virtual decimal Quantidade { get; set; }

        public virtual int? ItemPedido { get; set; }

        #endregion Propriedades
    }
}
