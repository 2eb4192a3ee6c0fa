namespace GalraRo.Comum
{
    /// <summary>
    /// Fixed parent categories of the lot gauges and shades (the roots that
    /// NotaFiscalEntradaService and CategoriaRepository name by number).
    /// </summary>
    public enum FixedCategories
    {
        BITOLA = 27611,
        TONALIDADE = 27612
    }
}
