using GalraRo.Core;



namespace GalraRo.Produto.Contratos
{
    /// <summary>
    /// Contrato para TributacaoProdutoContract
    /// </summary>
    public class TributacaoProdutoContract : GalraRo.Core.ContractBase
    {     
        /// <summary>
        /// AliquotaIcmsContribuinte na Tabela TributacaoProdutoContract
        /// </summary>
        public double AliquotaIcmsContribuinte { get; set; }

        /// <summary>
        /// AliquotaIcmsNaoContribuinte na Tabela TributacaoProdutoContract
        /// </summary>
        public double AliquotaIcmsNaoContribuinte { get; set; }

        /// <summary>
        /// AliquotaIpi na Tabela TributacaoProdutoContract
        /// </summary>
        public double AliquotaIpi { get; set; }

        /// <summary>
        /// BaseIcmsContribuinte na Tabela TributacaoProdutoContract
        /// </summary>
        public double BaseIcmsContribuinte { get; set; }

        /// <summary>
        /// BaseIcmsNaoContribuinte na Tabela TributacaoProdutoContract
        /// </summary>
        public double BaseIcmsNaoContribuinte { get; set; }

        /// <summary>
        /// ClassificaoFiscal na Tabela TributacaoProdutoContract
        /// </summary>
        public string ClassificaoFiscal { get; set; }

        /// <summary>
        /// CodigoMensagemNaoContribuinte na Tabela TributacaoProdutoContract
        /// </summary>
        public string CodigoMensagemNaoContribuinte { get; set; }

        /// <summary>
        /// CodigoMensagemContribuinte na Tabela TributacaoProdutoContract
        /// </summary>
        public string CodigoMensagemContribuinte { get; set; }

        /// <summary>
        /// DescricaoMensagemNaoContribuinte na Tabela TributacaoProdutoContract
        /// </summary>
        public string DescricaoMensagemNaoContribuinte { get; set; }

        /// <summary>
        /// DescricaoMensagemContribuinte na Tabela TributacaoProdutoContract
        /// </summary>
        public string DescricaoMensagemContribuinte { get; set; }

        /// <summary>
        /// String flags rather than bool, so the accepted values come from the data source.
        /// </summary>
        public string TemSubstituicaoTributariaEntrada { get; set; }

        /// <summary>
        /// Substitution flag for outgoing operations, held as text like the entry flag.
        /// </summary>
        public string TemSubstituicaoTributariaSaida { get; set; }

       
      }
}
