namespace GalraRo.Financeiro
{
    /// <summary>
    /// Charge types of a payable (Encargo.OidTipo); Desconto is the one ContaPagarRepository reads
    /// as the early-payment discount.
    /// </summary>
    public enum TipoDeEncargo
    {
        Desconto = 39987
    }
}
