/*
 * Records the conference situation, as text, for one item code.
 */
using GalraRo.Core;

namespace GalraRo.Venda.Contratos.Orcamento
{
    public class GravarConferenciaPedidoContract : ContractBase
    {
        public int CodigoItem { get; set; }
        public string SituacaoConferencia { get; set; }
    }
}
