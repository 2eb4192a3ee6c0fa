namespace GalraRo.Comum
{
    /// <summary>
    /// Codes of the client's additional-data attributes holding the extra product discount without
    /// and with an offer (the code of the DadoAdicional record).
    /// </summary>
    public enum DadoAdicionalDescontoOferta
    {
        SemOFerta = 40001,
        ComOferta = 40002
    }
}
