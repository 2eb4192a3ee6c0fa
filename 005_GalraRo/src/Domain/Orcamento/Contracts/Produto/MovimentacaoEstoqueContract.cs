namespace GalraRo.Domain.Orcamento.Contracts.Produto
{
    #region Usings
    using System;

    using GalraRo.Core;
    using GalraRo.Core.Reflection;
    #endregion Usings

    /// <summary>
    /// Classe que representa todo o conteúdo retornado de uma movimentação de estoque(mc_estqsem).
    /// </summary>
    public class MovimentacaoEstoqueContract : ContractBase
    {
        /// <summary>
        /// Código da Filial
        /// </summary>
        [Map("Filial")]
        public string Filial { get; set; }

        /// <summary>
        /// Data da NF que de origem da movimentação
        /// </summary>
        [Map("DataNF")]
        public DateTime DataNF { get; set; }

        /// <summary>
        /// NF de origem da movimentação
        /// </summary>
        [Map("NF")]
        public string NF { get; set; }

        /// <summary>
        /// Cliente ou Fornecedor da NF de origem dessa movimentação
        /// </summary>
        [Map("ClieFor")]
        public string ClieFor { get; set; }

        /// <summary>
        /// Quantidade movimentada
        /// </summary>
        [Map("Qtde")]
        public decimal Qtde { get; set; }

        /// <summary>
        /// Valor Unitário da movimentação
        /// </summary>
        [Map("ValUnit")]
        public decimal? ValUnit { get; set; }

        /// <summary>
        /// Código e Descrição da Tpo no Formato: 101 - VENDA DE MERCADORIAS
        /// </summary>
        [Map("TPO")]
        public string TPO { get; set; }

        /// <summary>
        /// Código da Tipo de Operação em si.
        /// </summary>
        [Map("CodTpo")]
        public string CodTpo { get; set; }

        /// <summary>
        /// Código da Filial de Transferência, caso essa mc_estqsem estiver relacionada a o outro parceiro comercial com código de filial diferente.
        /// </summary>
        [Map("FilTransf")]
        public string FilTransf { get; set; }
    }
}
