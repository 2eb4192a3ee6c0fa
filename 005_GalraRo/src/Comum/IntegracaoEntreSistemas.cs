/*
 * Codes for the types, operations and situations of integration between systems.
 */
namespace GalraRo.Comum
{
    public enum IntegracaoEntreSistemas
    {
        TiposDeIntegracao = 38601,
        OperacoesDeIntegracao = 38602,
        SituacaoDeIntegracao = 38603

    }
}
