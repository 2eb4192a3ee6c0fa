namespace GalraRo.Comum
{
    /// <summary>
    /// Codes of client additional-data attributes (the code of the DadoAdicional record).
    /// </summary>
    public enum DadoAdicionalCliente
    {
        ClienteComunsSemAreaDeVenda = 40003
    }
}
