/*
 * Represents one quote item in a cancellation, with product, branch and invoice data mapped from
 * nested paths, selection and display state, and tax and discount values. The Nf properties join
 * each invoice number and series through FormatarNotaFiscal. FilialFaturamentoMostrar chooses
 * which branch code to show from CodigoFilial, CodigoFilialRetirada and CodigoFilialTransferencia,
 * together with FaturamentoDireto.
 */
using GalraRo.Comum;
using GalraRo.Core;
using GalraRo.Core.Reflection;

namespace GalraRo.Venda.Contratos.Orcamento.Cancelamento
{
    public class ItemCancelamentoOrcamentoContract : ContractBase
    {
        #region Properties

        public bool BloquearSelecionar { get; set; }

        [Map("Codigo")]
        public int Codigo { get; set; }

        [Map("Produto.Codigo")]
        public string CodigoProduto { get; set; }

        [Map("Produto.CodigoProduto")]
        public string CodigoProdutoExibicao { get; set; }

        public int CodigoTinta { get; set; }

        [Map("Produto.DescricaoExibicao")]
        public string DescricaoProduto { get; set; }

        public string DescricaoSituacaoDeFaturamento { get; set; }

        [Map("Filial.Codigo")]
        public string Filial { get; set; }

        public TiposFaturamentoItemOrcamento TipoFaturamento { get; set; }

        [Map("FilialRetirada.Codigo")]
        public string FilialRetirada { get; set; }

        [Map("NotaFiscalTransferencia.Filial.Codigo")]
        public string FilialTransferencia { get; set; }

        /// <summary>
        /// FilialFaturamento uses the same Filial.Codigo path as Filial, so both receive the same
        /// code when mapped.
        /// </summary>
        [Map("Filial.Codigo")]
        public string FilialFaturamento { get; set; }

        [Map("NotaFiscalRetirada.Numero")]
        public string NumeroNotaFiscalRetirada { get; set; }

        [Map("NotaFiscalTransferencia.Numero")]
        public string NumeroNotaFiscalTransferencia { get; set; }

        [Map("NotaFiscalFaturamento.Numero")]
        public string NumeroNotaFiscalFaturamento { get; set; }

        public string ObservacaoItem { get; set; }

        [Map("Quantidade")]
        public double Quantidade { get; set; }

        public double Preco { get; set; }

        public bool Selecionado { get; set; }

        [Map("NotaFiscalRetirada.Serie")]
        public string SerieNotaFiscalRetirada { get; set; }

        [Map("NotaFiscalTransferencia.Serie")]
        public string SerieNotaFiscalTransferencia { get; set; }

        [Map("NotaFiscalFaturamento.Serie")]
        public string SerieNotaFiscalFaturamento { get; set; }

        [Map("Produto.TipoComponente")]
        public string TipoComponente { get; set; }

        [Map("ProdutoTipoCorante")]
        public bool ProdutoTipoCorante { get; set; }

        /// <summary>
        /// NfFaturamento, NfRetirada and NfTransferencia are read-only and are recomputed on every
        /// read from their number and series pair.
        /// </summary>
        public string NfFaturamento
        {
            get { return FormatarNotaFiscal(NumeroNotaFiscalFaturamento, SerieNotaFiscalFaturamento); }
        }

        public string NfRetirada
        {
            get { return FormatarNotaFiscal(NumeroNotaFiscalRetirada, SerieNotaFiscalRetirada); }
        }

        public string NfTransferencia
        {
            get { return FormatarNotaFiscal(NumeroNotaFiscalTransferencia, SerieNotaFiscalTransferencia); }
        }

        public string MensagemErro { get; set; }

        public string CorLegenda { get; set; }

        public virtual int? FaturamentoDireto { get; set; }

        /// <summary>
        /// CodigoFilial, CodigoFilialRetirada and CodigoFilialTransferencia have no Map and feed
        /// FilialFaturamentoMostrar. They are separate from the mapped Filial, FilialRetirada and
        /// FilialTransferencia.
        /// </summary>
        public string CodigoFilial { get; set; }

        public string CodigoFilialRetirada { get; set; }

        public string CodigoFilialTransferencia { get; set; }

        /// <summary>
        /// Starts from CodigoFilial and replaces it only when FaturamentoDireto equals 1; a null or
        /// any other value keeps CodigoFilial. Codes that are null, empty or whitespace-only count
        /// as absent.
        /// </summary>
        public string FilialFaturamentoMostrar
        {
            get
            {
                string filial = CodigoFilial;
                bool possuiRetirada = !string.IsNullOrWhiteSpace(CodigoFilialRetirada);
                bool possuiTransferencia = !string.IsNullOrWhiteSpace(CodigoFilialTransferencia);

                // With a pickup branch but no transfer branch, the pickup branch is shown. For
                // example, CodigoFilial 10, CodigoFilialRetirada 20, no transfer branch and
                // FaturamentoDireto 1 give 20.
                if (possuiRetirada && !possuiTransferencia && FaturamentoDireto == 1)
                {
                    filial = CodigoFilialRetirada;
                }

                // With both branches present, the transfer branch wins: pickup 20, transfer 30 and
                // FaturamentoDireto 1 give 30. A transfer branch without a pickup branch matches
                // neither test and keeps CodigoFilial.
                if (possuiRetirada && possuiTransferencia && FaturamentoDireto == 1)
                {
                    filial = CodigoFilialTransferencia;
                }

                return filial;
            }
        }

        public virtual double ValorIpi { get; set; }

        public virtual double ValorSubsTributaria { get; set; }

        public virtual double DescontoUnitario { get; set; }

        public virtual TipoEntrega TipoEntrega { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// Returns an empty string when numero is null or empty. Otherwise it returns the trimmed
        /// number, followed by a hyphen and the trimmed series when the series has non-whitespace
        /// text. For example, numero " 1234 " with serie "1" gives "1234-1", and with a blank
        /// series it gives "1234". A number made only of spaces passes the check and trims to an
        /// empty string.
        /// </summary>
        private static string FormatarNotaFiscal(string numero, string serie)
        {
            string notaFiscal = string.Empty;

            if (!string.IsNullOrEmpty(numero))
            {
                notaFiscal = numero.Trim();

                if (!string.IsNullOrWhiteSpace(serie))
                {
                    notaFiscal = notaFiscal + "-" + serie.Trim();
                }
            }

            return notaFiscal;
        }

        #endregion
    }
}
