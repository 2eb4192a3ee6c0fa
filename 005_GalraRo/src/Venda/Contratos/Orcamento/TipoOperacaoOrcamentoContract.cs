namespace GalraRo.Venda.Contratos.Orcamento
{
    using GalraRo.Core;

    /// <summary>
    /// Operation type choice for a quote, identified by Oid.
    /// </summary>
    public class TipoOperacaoOrcamentoContract : ContractBase
    {
        /// <summary>
        /// Nome.
        /// </summary>
        public string Nome { get; set; }

        /// <summary>
        /// O id.
        /// </summary>
        public int Oid { get; set; }
    }
}
