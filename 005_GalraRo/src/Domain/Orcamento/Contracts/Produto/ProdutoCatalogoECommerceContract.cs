namespace GalraRo.Domain.Orcamento.Contracts.Produto
{
    #region usings


    using GalraRo.Core;
    using Newtonsoft.Json;

    #endregion usings

    /// <summary>
    /// Contrato da entidade ProdutoCatalogoECommerce
    /// </summary>
    public class ProdutoCatalogoECommerceContract
    {
        /// <summary>
        /// Identificador do produto no integrador
        /// </summary>
        public int IdCodigoProdutoIntegrador { get; set; }

        /// <summary>
        /// Código do produto no integrador
        /// </summary>
        public string CodigoProdutoIntegrador { get; set; }

        /// <summary>
        /// Identificador do produto no ERP
        /// </summary>
        public int IdProdutoErp { get; set; }

        /// <summary>
        /// Código do produto no ERP
        /// </summary>
        public string CodigoProdutoErp { get; set; }

        /// <summary>
        /// Nome do produto
        /// </summary>
        public string Nome { get; set; }

        /// <summary>
        /// Produto sem variação
        /// </summary>
        [JsonIgnore]
        public decimal ProdutoSemVariacao { get; set; }

        /// <summary>
        /// Se for produto com variação retorna verdadeiro
        /// </summary>
        public bool VariacaoDeProduto { get { return this.ProdutoSemVariacao != 1; } }

        /// <summary>
        /// Identificador do status do catálogo
        /// </summary>
        public int OidStatusCatalogo { get; set; }

        /// <summary>
        /// Nome do status do catálogo
        /// </summary>
        public string NomeStatusCatalogo { get; set; }
    
        /// <summary>
        /// Codigo do produto para ser enviado para o casdastro do Catalogo.
        /// </summary>
        public int CodigoProdutoCatalogo { get; set; }

        /// <summary>
        /// Ean do Produto.
        /// </summary>
        public string Ean { get; set; }

       /// <summary>
       /// Utilizado para preencher o campo RowCount que traz quantos registros a consulta ira retornar
       /// </summary>
        [JsonIgnore]
        public int RowsCount { get; set; }

        /// <summary>
        /// Sequencial da query que informa qual registro esta sendo trazido
        /// </summary>
        [JsonIgnore]
        public long RowNumber { get; set; }

        /// <summary>
        /// Total de registros da consulta.
        /// </summary>
        [JsonIgnore]
        public long TotalRecords { get; set; }
    }
}
