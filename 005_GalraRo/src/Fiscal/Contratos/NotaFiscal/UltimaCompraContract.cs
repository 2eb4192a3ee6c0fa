#pragma warning disable 1591

namespace GalraRo.Fiscal.Contratos.NotaFiscal
{
	using System;
	using System.ComponentModel.DataAnnotations;
    using GalraRo.Core;
    using GalraRo.Core.Reflection;
    using GalraRo.Entidades.Comum;

    public class UltimaCompraContract : ContractBase
    {
        [Map("Filial.Codigo")]
        public string CodigoFilial { get; set; }

        public string Codigo { get; set; }
        public string Referencia { get; set; }
        private string _codigoProduto;
		/// <summary>
		/// Any non-empty value, set directly or from an earlier read, is returned as it is.
		/// Otherwise the getter picks Referencia or Codigo, stores the choice and returns it. After
		/// the first read, later changes to Codigo or Referencia no longer show here. An empty
		/// result is recomputed on the next read.
		/// </summary>
		public string CodigoProduto
        {
            get
            {
                if (!String.IsNullOrEmpty(_codigoProduto))
                    return _codigoProduto;

                // Takes the first non-empty of CHAVE_MOVIMENTACAO_ORCAMENTO and CHAVEMOVIMFL,
                // otherwise whatever CHAVEMOVIM returns. A non-empty key is read twice.
                string tipoChave = !String.IsNullOrEmpty(Parametro.Obter("CHAVE_MOVIMENTACAO_ORCAMENTO")) ? Parametro.Obter("CHAVE_MOVIMENTACAO_ORCAMENTO") :
                    !String.IsNullOrEmpty(Parametro.Obter("CHAVEMOVIMFL")) ? Parametro.Obter("CHAVEMOVIMFL") : Parametro.Obter("CHAVEMOVIM");

                // "R" picks Referencia. "C" and any other value, including null, pick Codigo. For
                // example, with key "R" and Referencia "A1", the getter returns "A1".
                switch (tipoChave)
                {
                    case "R":
                        _codigoProduto = this.Referencia;
                        break;
                    case "C":
                        _codigoProduto = this.Codigo;
                        break;
                    default:
                        _codigoProduto = this.Codigo;
                        break;
                }

                return _codigoProduto;
            }

            set { _codigoProduto = value; }
        }

        [Map("NotaFiscal.Numero")]
        public string Numero { get; set; }

        [Map("NotaFiscal.Serie")]
        public string Serie { get; set; }

        [Map("NotaFiscal.DataEmissao")]
        public DateTime? DataEmissao { get; set; }

        public string UnidadeMedida { get; set; }
        public decimal Quantidade { get; set; }
        public decimal Preco { get; set; }
        /// <summary>
        /// Formats with "C2" under the current thread culture, so the symbol and separators follow
        /// the running locale.
        /// </summary>
        public string PrecoFormatado => Preco.ToString("C2");
        public decimal QuantidadeEstoque { get; set; }
    }
}

#pragma warning restore 1591
