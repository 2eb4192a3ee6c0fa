namespace GalraRo.Financeiro
{
    /// <summary>
    /// Classification of financial origin documents; Cobranca is the category that
    /// ContaPagarRepository's payable queries select documents by.
    /// </summary>
    public enum TipoDeDocumentoFinanceiro
    {
        Cobranca = 2472
    }
}
