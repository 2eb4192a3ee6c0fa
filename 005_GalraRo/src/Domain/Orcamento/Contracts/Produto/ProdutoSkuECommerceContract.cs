namespace GalraRo.Domain.Orcamento.Contracts.Produto
{
    #region usings

    using System;

    using GalraRo.Core;
    using GalraRo.Core.Reflection;    

    #endregion usings

    /// <summary>
    /// Contrato da entidade produto
    /// </summary>
    public class ProdutoSkuECommerceContract
    {
        //campos utilizados para preencher os dados do produto que será implementado no eCommerce

        #region Propriedades
    
        private decimal _vendaMinima;
    
        #endregion Propriedades

        /// <summary>
        /// The integrator id comes from the source's Codigo field and the ERP id from its Id field.
        /// Mixing them up pairs the wrong records.
        /// </summary>
        [Map("Codigo")]
        public int IdProdutoIntegrador { get; set; }

        [Map("Referencia")]
        public string CodigoProdutoIntegrador { get; set; }

        [Map("Id")]
        public int IdProdutoErp { get; set; }

        [Map("CodigoProduto")]
        public string CodigoProdutoErp { get; set; }

        [Map("ProdutoECommerce.IdProdutoECommerce")]
        public int IdProdutoECommerce { get; set; }

        [Map("Nome")]
        public string Descricao { get; set; }

        [Map("PesoKilos")]
        public decimal PesoParaFreteKg { get; set; }

        [Map("Comprimento")]
        public decimal ComprimentoParaFreteCm { get; set; }

        [Map("Largura")]
        public decimal LarguraParaFreteCm { get; set; }

        [Map("Altura")]
        public decimal AlturaParaFreteCm { get; set; }

        [Map("PesoRealKilos")]
        public decimal PesoRealKg { get; set; }

        [Map("ComprimentoReal")]        
        public decimal ComprimentoRealCm { get; set; }

        [Map("LarguraReal")]
        public decimal LarguraRealCm { get; set; }

        [Map("AlturaReal")]
        public decimal AlturaRealCm { get; set; }

        [Map("CodigoEan")]
        public string Ean { get; set; }

        [Map("PrecoCadastro")]
        public decimal PrecoVenda { get; set; }

        /// <summary>
        /// A stored zero reads back as 1, so an unset multiplier never yields a zero minimum. For
        /// example, 0 reads as 1 and 12 reads as 12. Negative values are returned unchanged.
        /// </summary>
        [Map("MultiplicadorUnidade")]
        public decimal VendaMinima
        {
            get
            {
                //Caso o produto não tenha o campo MultiplicadorUnidade/"venda minima" preenchido, defino o "venda mínima" como 1.
                //Isso ocorre por que existem varios produtos com esse campo em branco no WMS.
                return this._vendaMinima != decimal.Zero ? this._vendaMinima : decimal.One;
            }

            set
            {
                this._vendaMinima = value;
            }
        }

        [Map("OidPlataforma")]
        public int OidPlataforma { get; set; }

        [Map("DataHoraConsulta")]
        public DateTime DataHoraConsulta { get; set; }

        /// <summary>
        /// A plain bool here, whereas the catalogue contract keeps the same idea as a decimal
        /// compared against 1.
        /// </summary>
        public bool ProdutoSemVariacao { get; set; }
    }
}
