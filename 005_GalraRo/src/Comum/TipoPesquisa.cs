/*
 * Search target, product 1 or customer 2, on an explicit int base; no member is 0.
 */
namespace GalraRo.Comum
{
    public enum TipoPesquisa : int
    {
        Produto = 1,
        Cliente = 2
    }
}
