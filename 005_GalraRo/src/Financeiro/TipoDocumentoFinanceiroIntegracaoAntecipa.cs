namespace GalraRo.Financeiro
{
    /// <summary>
    /// Origin document of a payable created by the Antecipa integration (ContaPagarService).
    /// The code was chosen beside the other Antecipa items (39982, 39985, 39987): real data may differ.
    /// </summary>
    public enum TipoDocumentoFinanceiroIntegracaoAntecipa
    {
        ContasPagar = 39986
    }
}
