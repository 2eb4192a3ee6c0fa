/*
 * Lists the two roles a responsible person takes in an approval, each pinned to an explicit code.
 */
namespace GalraRo.Financeiro
{
    public enum PapelDoResponsavelNaAprovacao
    {
        Aprovacao = 38399,
        
        Visto = 38398,
    }
}
