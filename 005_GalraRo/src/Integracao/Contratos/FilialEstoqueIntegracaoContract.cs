/*
 * Carries one product's stock settings at one branch out to the integration. The branch's own
 * values sit at the top level and have no Map. The Map paths pull the product's codes,
 * descriptions, weights, status, conversion factors, class, four units of measure and packaging
 * out of the nested Produto, so the receiver gets one flat record per branch and product.
 */
using System.Collections.Generic;
using GalraRo.Core;
using GalraRo.Core.Reflection;
using GalraRo.Domain.Orcamento.Contracts.Produto;

namespace GalraRo.Integracao.Contratos
{
    /// <summary>
    /// A product's stock settings at a branch, for the integration: the fields that
    /// EstoqueProdutoFilialRepository.ConsultarProdutoFilialEstoqueIntegracao projects, and the product's packaging.
    /// </summary>
    public class FilialEstoqueIntegracaoContract : ContractBase
    {
        /// <summary>
        /// A dotted Map path reaches into a nested member, so this value comes from the Oid of the
        /// source's Filial, not from a member named OidFilial.
        /// </summary>
        [Map("Filial.Oid")]
        public int OidFilial { get; set; }
        /// <summary>
        /// CodigoFilial and the two quantities below carry no Map path and are filled by name from
        /// the branch-level source.
        /// </summary>
        public string CodigoFilial { get; set; }
        public double QuantidadeEstoqueMinimo { get; set; }
        /// <summary>
        /// This nullable minimum sale belongs to the branch record; the product's own minimum
        /// travels separately in QuantidadeMinimaVendaProduto, so both can be sent and told apart.
        /// </summary>
        public double? QuantidadeMinimaVenda { get; set; }

        [Map("Produto.Codigo")]
        public string CodigoProduto { get; set; }
        [Map("Produto.Descricao")]
        public string Descricao { get; set; }
        [Map("Produto.DescricaoLonga")]
        public string DescricaoLonga { get; set; }
        [Map("Produto.Referencia")]
        public string Referencia { get; set; }
        [Map("Produto.PesoLiquido")]
        public double PesoLiquido { get; set; }
        [Map("Produto.PesoBruto")]
        public double PesoBruto { get; set; }
        [Map("Produto.Status")]
        public string Status { get; set; }
        [Map("Produto.QuantidadeMinimaVenda")]
        public double? QuantidadeMinimaVendaProduto { get; set; }
        /// <summary>
        /// The conversion factors are nullable, so a product without a factor for a unit keeps null
        /// instead of reading as zero.
        /// </summary>
        [Map("Produto.FatorConversao")]
        public double? FatorConversao { get; set; }
        [Map("Produto.FatorConversaoUnidade3")]
        public double? FatorConversaoUnidade3 { get; set; }
        [Map("Produto.FatorConversaoUnidade4")]
        public double? FatorConversaoUnidade4 { get; set; }
        [Map("Produto.Classe.Codigo")]
        public string CodigoClasse { get; set; }
        [Map("Produto.UnidadeMedida1.Codigo")]
        public string UnidadeMedida1 { get; set; }
        [Map("Produto.UnidadeMedida2.Codigo")]
        public string UnidadeMedida2 { get; set; }
        [Map("Produto.UnidadeMedida3.Codigo")]
        public string UnidadeMedida3 { get; set; }
        [Map("Produto.UnidadeMedida4.Codigo")]
        public string UnidadeMedida4 { get; set; }
        /// <summary>
        /// The whole packaging collection of the product is mapped, each element as an
        /// EmbalagemProdutoContract.
        /// </summary>
        [Map("Produto.Embalagens")]
        public IList<EmbalagemProdutoContract> Embalagens { get; set; }
    }
}
