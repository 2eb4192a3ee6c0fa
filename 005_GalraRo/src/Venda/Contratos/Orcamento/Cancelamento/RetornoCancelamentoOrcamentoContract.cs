/*
 * Returns the outcome of a quote cancellation: the cancelled order id, a message, and whether a
 * credit receipt is to be printed.
 */
using GalraRo.Core;

namespace GalraRo.Venda.Contratos.Orcamento.Cancelamento
{
    public class RetornoCancelamentoOrcamentoContract : ContractBase
    {
        #region Properties

        public int IdPedidoCancelado { get; set; }

        public string Mensagem { get; set; }

        public bool ImprimeComprovanteCredito { get; set; }

        #endregion
    }
}
