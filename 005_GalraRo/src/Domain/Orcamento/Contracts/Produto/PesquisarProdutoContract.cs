/*
 * Flattened row of a product search result, filled from a product object. Map attributes give the
 * source path wherever that path differs from the property name, including nested paths such as
 * Fornecedor.Nome and Classe.Codigo. Prices, stock split by location, aggregated and suggested
 * products, images and paint data are carried side by side. DataUltimaCompraFormatado is the one
 * derived member and holds no state of its own.
 */
namespace GalraRo.Domain.Orcamento.Contracts.Produto
{
    #region usings
    using System;
    using System.Collections.Generic;

    using GalraRo.Comum;
    using GalraRo.Core;
    using GalraRo.Core.Reflection;
    using GalraRo.Produto.Contratos;

    #endregion usings

    /// <summary>
    /// Contrato da entidade PesquisarProduto
    /// </summary>
    public class PesquisarProdutoContract : ContractBase
    {
        /// <summary>
        /// Nullable, so a row may carry no AcaoProdutoRepetido value at all.
        /// </summary>
        public AcaoProdutoRepetido? AcaoProdutoRepetido { get; set; }

        public string Codigo { get; set; }

        public string CodigoProduto { get; set; }

        [Map("DescricaoExibicao")]
        public string Descricao { get; set; }

        public string Unidade1 { get; set; }

        /// <summary>
        /// Filled from the source's PrecoCalculado, not from a member called Preco.
        /// </summary>
        [Map("PrecoCalculado")]
        public double Preco { get; set; }

        /// <summary>
        /// Both cash price and formatted price are kept as text, separate from the numeric Preco.
        /// </summary>
        public string PrecoAVista { get; set; }

        public string PrecoProdutoFormatado { get; set; }

        public string CodigoFabricante { get; set; }

        [Map("Fornecedor.Nome")]
        public string NomeFornecedor { get; set; }

        [Map("Disponibilidade.Nome")]
        public string DescricaoDisponibilidade { get; set; }

        /// <summary>
        /// Stock for this product is split across three places: the current branch, the
        /// distribution centre and other branches.
        /// </summary>
        public double QuantidadeEstoqueFilial { get; set; }

        public double QuantidadeEstoqueCD { get; set; }

        public double QuantidadeEstoqueOutraFilial { get; set; }

        [Map("Classe.Codigo")]
        public string CodigoClasse { get; set; }

        public double Quantidade { get; set; }

        public double PercentualDescontoMaximoAvancado { get; set; }

        public double PercentualBonificacaoMaximaAvancada { get; set; }

        public decimal? MarkupCalculado { get; set; }

        public virtual DateTime? DataUltimaCompra { get; set; }

        /// <summary>
        /// Read-only and derived: formats DataUltimaCompra with the current culture's short date
        /// pattern "d", for example day/month/year under pt-BR. It is null whenever
        /// DataUltimaCompra is null.
        /// </summary>
        public virtual string DataUltimaCompraFormatado => this.DataUltimaCompra?.ToString("d");

        /// <summary>
        /// Comprador do Produto.
        /// </summary>
        public virtual string CodigoComprador { get; set; }

        /// <summary>
        /// Comprador do Produto.
        /// </summary>
        public virtual string NomeComprador { get; set; }

        /// <summary>
        /// Local físico do Produto.
        /// </summary>
        public virtual string LocalFisico { get; set; }

        /// <summary>
        /// Image list of the product; it may be null if never assigned.
        /// </summary>
        public IList<ImagemProdutoContract> Imagens { get; set; }

        public double QuantidadeProdutoAgregado { get; set; }

        public bool Repetido { get; set; }

        public string Cor { get; set; }

        public string Modelo { get; set; }

        public string Referencia { get; set; }

        public string Unidade2 { get; set; }

        public string Status { get; set; }

        /// <summary>
        /// Descrição da classe do produto
        /// </summary>
        [Map("Classe.Descricao")]
        public string Classe { get; set; }

        /// <summary>
        /// Conversion factor, commission and minimum sale quantity are held as strings rather than
        /// numbers.
        /// </summary>
        public string FatorConversao { get; set; }

        public string ComissaoVenda { get; set; }

        public string QuantidadeMinimaVenda { get; set; }

        public string TextoTecnico { get; set; }

        /// <summary>
        /// Informações referente ao produto como sistema tintométrico. Não exisistindo em caso de sistema diferente de Tintométrico. 
        /// </summary>
        public virtual SistemaTintometricoContract SistemaTintometrico { get; set; }

        public string Tipo { get; set; }

        /// <summary>
        /// Each flag for an aggregated or suggested aggregated product has a matching code property
        /// just below it.
        /// </summary>
        public bool TemProdutoAgregado { get; set; }

        public bool TemProdutoAgregadoSugerido { get; set; }

        public string CodigoProdutoAgregado { get; set; }

        public string CodigoProdutoAgregadoSugerido { get; set; }

        /// <summary>
        /// Paint colour data, separate from the plain Cor text.
        /// </summary>
        public CorProdutoContract CorTinta { get; set; }

        public virtual string TipoComponente { get; set; }

        public bool PossuiSimilares { get; set; }

        /// <summary>
        /// Plain flags set by whoever fills the row; nothing here derives them from the stock
        /// quantities.
        /// </summary>
        public bool SemEstoqueDisponivel { get; set; }

        public bool ExisteImagem { get; set; }
    }
}
