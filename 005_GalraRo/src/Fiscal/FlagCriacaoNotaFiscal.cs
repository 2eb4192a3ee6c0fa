/*
 * Records where a fiscal note was created, with explicit codes 0 to 3.
 */
namespace GalraRo.Fiscal
{
    public enum FlagCriacaoNotaFiscal
    {
        CriadoNoTrade = 0,
        CriadoNoMasterEn = 1,
        CriadoNoMasterEnViaImportacaoXml = 2,
        NotaAvulsa = 3
    }
}
