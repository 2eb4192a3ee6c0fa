/*
 * Person type: individual 0, which is also the default, or legal entity 1.
 */
namespace GalraRo.Comum
{
    public enum TipoPessoa
    {
        Fisica = 0,
        Juridica = 1
    }
}
