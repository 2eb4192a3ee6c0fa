namespace GalraRo.EmissorGNRE.Library.Services
{
    /// <summary>
    /// Additional data kept per state (UF). Its value is the OID of the additional-data row, which nothing here names;
    /// only GNREService.GerarTx2ComplementarParaC39, which no caller reaches, reads it.
    /// </summary>
    public enum DadosAdicionaisUF
    {
        ChaveNFeGNREC39
    }
}
