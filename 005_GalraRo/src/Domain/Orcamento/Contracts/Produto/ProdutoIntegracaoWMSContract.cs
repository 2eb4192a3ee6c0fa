/*
 * Product data for WMS integration, mapped from a product entity. Map attributes take the codes,
 * units, weight and sizes directly, and take supplier and class data from the nested Fornecedor
 * and Classe objects. Properties without Map, such as the subgroup and group names, EAN barcodes,
 * extra conversion factors, minimum quantities and Embalagens, declare no source path here.
 */
namespace GalraRo.Domain.Orcamento.Contracts.Produto
{
    #region Usings
    using System.Collections.Generic;

    using GalraRo.Core;
    using GalraRo.Core.Reflection;
    using GalraRo.Domain.Orcamento.Entities.Produto;
    #endregion Usings

    public class ProdutoIntegracaoWMSContract
    {
        [Map("Codigo")]
        public string CodigoProduto { get; set; }

        [Map("DescricaoLonga")]
        public string DescricaoLonga { get; set; }

        [Map("Unidade1")]
        public string UnidadeMedida1 { get; set; }

        [Map("Unidade2")]
        public string UnidadeMedida2 { get; set; }

        [Map("Unidade3")]
        public string UnidadeMedida3 { get; set; }

        [Map("Unidade4")]
        public string UnidadeMedida4 { get; set; }

        [Map("PesoBruto")]
        public double PesoBruto { get; set; }

        [Map("AlturaCM")]
        public double AlturaCM { get; set; }//Altura

        [Map("LarguraCM")]
        public double LarguraCM { get; set; }//Largura

        [Map("ComprimentoCM")]
        public double ComprimentoCM { get; set; }//Profundidade

        //Dados relacionados ao produto

        [Map("Classe.Descricao")]
        public string NomeClasseProduto { get; set; }

        public string NomeClasseProdutoSubGrupo { get; set; }

        public string NomeClasseProdutoGrupo { get; set; }

        //Dados do Fornecedor na tela do cadastro do Produto
        [Map("Fornecedor.Codigo")]
        public int OidFornecedor { get; set; }

        [Map("Fornecedor.RazaoSocial")]
        public string RazaoSocialFornecedor { get; set; }

        [Map("Fornecedor.Nome")]
        public string NomeFornecedor { get; set; }

        public IList<string> CodigoDeBarraEAN { get; set; }

        /// <summary>
        /// Only the first conversion factor is mapped. FatorConversaoUnidade3 and
        /// FatorConversaoUnidade4 have no source path and are filled separately.
        /// </summary>
        [Map("FatorConversao")]
        public double FatorConversaoUnidade { get; set; }

        public double FatorConversaoUnidade3 { get; set; }

        public double FatorConversaoUnidade4 { get; set; }

        public decimal QuantidadeMinimaVenda { get; set; }

        public decimal QuantidadeMinimaAmostra { get; set; }

        /// <summary>
        /// Holds EmbalagemProduto entities, not EmbalagemProdutoContract items.
        /// </summary>
        public IList<EmbalagemProduto> Embalagens { get; set; }
    }
}
