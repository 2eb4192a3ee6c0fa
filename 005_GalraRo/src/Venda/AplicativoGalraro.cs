/*
 * Applications identified by fixed, non-sequential codes; API and TradeOrca_OrcWeb must match
 * AplicativoOrigemPedido.
 */
namespace GalraRo.Venda
{
    public enum AplicativoGalraro
    {
        Sicap = 1063,
        Enterprise = 1884,
        TradeOrca_OrcWeb = 15892, 
        CRM = 20090,
        TorreControle = 37380,
        API = 38911,
        CheckoutMovel = 39532

    }
}
