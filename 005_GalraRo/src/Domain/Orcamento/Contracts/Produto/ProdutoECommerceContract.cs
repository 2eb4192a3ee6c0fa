/*
 * Product payload for eCommerce integration, built from an ERP product whose SKU data sits in a
 * nested ProdutoSkuECommerce object. Each Map attribute names the source path, so the freight and
 * real dimensions, the EAN, the price and the minimum sale all come from that nested object.
 * Variations travel as a separate list of VariacaoProdutoCommerceContract, and TipoVariacao names
 * the first variation characteristic.
 */
namespace GalraRo.Domain.Orcamento.Contracts.Produto
{
    using System;
    using System.Collections.Generic;
    using GalraRo.Comum.Contratos;
    using GalraRo.Core;
    using GalraRo.Core.Reflection;

    public class ProdutoECommerceContract
    {
        /// <summary>
        /// Backing field for VendaMinima; it keeps the raw value, zero included.
        /// </summary>
        private decimal _vendaMinima;

        /// <summary>
        /// Source Codigo feeds the integrator id while source Id feeds the ERP id, so the names
        /// cross over.
        /// </summary>
        [Map("Codigo")]
        public int IdProdutoIntegrador { get; set; }

        [Map("Referencia")]
        public string CodigoProdutoIntegrador { get; set; }

        [Map("Id")]
        public int IdProdutoErp { get; set; }

        [Map("ProdutoSkuECommerce.CodigoProduto")]
        public string CodigoProdutoErp { get; set; }

        [Map("Titulo")]
        public string Titulo { get; set; }

        [Map("Descricao")]
        public string Descricao { get; set; }

        /// <summary>
        /// Category codes arrive as a list from ListaCodigosCategoria, alongside the single
        /// subcategory, brand and department codes.
        /// </summary>
        [Map("ListaCodigosCategoria")]
        public IList<int> Categorias { get; set; }

        [Map("SubCategoriaECommerce.Codigo")]
        public int CodigoSubCategoria { get; set; }

        [Map("MarcaECommerce.Codigo")]
        public int CodigoMarca { get; set; }

        [Map("DepartamentoECommerce.Codigo")]
        public int CodigoDepartamento { get; set; }

        [Map("Modelo")]
        public string Modelo { get; set; }

        /// <summary>
        /// Freight dimensions and real dimensions come from separate source fields and may differ.
        /// </summary>
        [Map("ProdutoSkuECommerce.PesoKilos")]
        public decimal PesoParaFreteKg { get; set; }

        [Map("ProdutoSkuECommerce.Comprimento")]
        public decimal ComprimentoParaFreteCm { get; set; }

        [Map("ProdutoSkuECommerce.Largura")]
        public decimal LarguraParaFreteCm { get; set; }

        [Map("ProdutoSkuECommerce.Altura")]
        public decimal AlturaParaFreteCm { get; set; }

        [Map("ProdutoSkuECommerce.PesoRealKilos")]
        public decimal PesoRealKg { get; set; }

        [Map("ProdutoSkuECommerce.ComprimentoReal")]
        public decimal ComprimentoRealCm { get; set; }

        [Map("ProdutoSkuECommerce.LarguraReal")]
        public decimal LarguraRealCm { get; set; }

        [Map("ProdutoSkuECommerce.AlturaReal")]
        public decimal AlturaRealCm { get; set; }

        [Map("ProdutoSkuECommerce.CodigoEan")]
        public string Ean { get; set; }

        [Map("ProdutoSkuECommerce.PrecoCadastro")]
        public decimal PrecoVenda { get; set; }

        [Map("ProdutoSkuECommerce.MultiplicadorUnidade")]
        public decimal VendaMinima
        {
            // A stored 0 reads back as 1; any other value, such as 12 or -1, is returned as
            // stored.
            get
            {
                //Caso o produto não tenha o campo MultiplicadorUnidade/"venda minima" preenchido, defino o "venda mínima" como 1.
                //Isso ocorre por que existem varios produtos com esse campo em branco no WMS.
                return this._vendaMinima != decimal.Zero ? this._vendaMinima : decimal.One;
            }

            set
            {
                // Stores zero as given. The substitution happens only on read, so the field still
                // shows whether a value was supplied.
                this._vendaMinima = value;
            }
        }

        [Map("PlataformaECommerce")]
        public int PlataformaECommerce { get; set; }

        [Map("ProdutoSkuECommerce.DataHoraConsulta")]
        public DateTime DataHoraConsulta { get; set; }

        /// <summary>
        /// Has no Map attribute, so it must be set apart from the mapping, like Variacoes.
        /// </summary>
        public bool PossuiVariacoes { get; set; }

        [Map("NomeCaracteristicaVariacaoUm")]
        public string TipoVariacao { get; set; }

        public IList<VariacaoProdutoCommerceContract> Variacoes { get; set; }
    }
}
