namespace GalraRo.Domain.Orcamento.Entities.Produto
{
    /// <summary>
    /// The GTIN bar code formats, each valued by its number of digits.
    /// </summary>
    public enum FormatosGtin
    {
        UPCE = 8,
        UPCA = 12,
        EAN13 = 13,
        GTIN = 14
    }
}
