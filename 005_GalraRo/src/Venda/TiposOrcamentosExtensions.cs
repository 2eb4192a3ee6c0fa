/*
 * Maps an order type to a class-name string; every value other than the three listed, including
 * undefined casts, yields "OrcamentoVenda".
 */
namespace GalraRo.Venda
{
    public static class TiposOrcamentosExtensions
    {
        public static string ObterNomeClasseNaDLLFenix(this TiposOrcamento tipoOrcamento)
        {
            switch (tipoOrcamento)
            {
                case TiposOrcamento.OutrasSaidas:
                    return "OrcamentoOutraSaida";

                case TiposOrcamento.Transferencias:
                    return "OrcamentoTransferencia";

                case TiposOrcamento.VendaRest:
                    return "OrcamentoVendaRest";

                default:
                    return "OrcamentoVenda";
            }
        }
    }
}
