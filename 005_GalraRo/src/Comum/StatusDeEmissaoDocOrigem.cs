/*
 * Emission status of a source document, numbered 1 to 6: manual or electronic emission, their
 * reversals, and waiting states.
 */
namespace GalraRo.Comum
{
    public enum StatusDeEmissaoDocOrigem
    {
        EmitidoManualmente = 1,
        AguardandoEmissao = 2,
        EmitidoEletronicamente = 3,
        EstornoDeEmissaoManual = 4,
        EstornDeEmissaoEletronica = 5,
        AguardandoNumeracao = 6
    }
}
