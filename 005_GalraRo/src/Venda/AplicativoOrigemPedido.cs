namespace GalraRo.Venda
{
    /// <summary>
    /// Reuses the same numbers as AplicativoGalraro for API and TradeOrca_OrcWeb, so the two enums
    /// can be cast to each other.
    /// </summary>
    public enum AplicativoOrigemPedido
    {
        API = 38911,
        TradeOrca_OrcWeb = 15892
    }
}
