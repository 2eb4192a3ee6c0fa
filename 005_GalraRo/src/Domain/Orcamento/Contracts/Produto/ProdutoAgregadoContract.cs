namespace GalraRo.Domain.Orcamento.Contracts.Produto
{
    using GalraRo.Core;

    /// <summary>
    /// Contratos dos dados de um produto agregado.
    /// </summary>
    public class ProdutoAgregadoContract : ContractBase
    {
        /// <summary>
        /// Código do Produto agregado.
        /// </summary>
        public virtual string Codigo { get; set; }

        /// <summary>
        /// Descrição do Produto agregado.
        /// </summary>
        public virtual string Descricao { get; set; }

        /// <summary>
        /// Preço do Produto agregado.
        /// </summary>
        public virtual double Preco { get; set; }

        /// <summary>
        /// Quantidade do Produto agregado.
        /// </summary>
        public virtual double Quantidade { get; set; }

        /// <summary>
        /// Referência do agregado.
        /// </summary>
        public virtual string Referencia { get; set; }

        /// <summary>
        /// Unidade de Medida do Produto.
        /// </summary>
        public virtual string UnidadeAgregado { get; set; }
    }
}
