/*
 * Additional discount percentages or amounts for a sale, each kept in a current value and a
 * matching *Original copy. Unlike most contracts here, it does not derive from ContractBase.
 */
namespace GalraRo.Venda.Contratos
{
    public class DescontosAdicionaisContract
    {
        public double DescontoMaximoFormaPagamentoOriginal { get; set; }
        public double DescontoFretePorContaDestinatarioOriginal { get; set; }
        public double DescontoPorFaixaValorVendaOriginal { get; set; }
        public double DescontoAdicionalProdutoSemOfertaOriginal { get; set; }
        public double DescontoAdicionalProdutoComOfertaOriginal { get; set; }          
 
        /// <summary>
        /// Each of these five has an *Original counterpart above; nothing in this type copies or
        /// keeps them in sync.
        /// </summary>
        public double DescontoMaximoFormaPagamento { get; set; }
        public double DescontoFretePorContaDestinatario { get; set; }
        public double DescontoPorFaixaValorVenda { get; set; }
        public double DescontoAdicionalProdutoSemOferta { get; set; }
        public double DescontoAdicionalProdutoComOferta { get; set; }          
    }
}
