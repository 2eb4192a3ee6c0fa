/*
 * Two system edition codes, HCU and Eletro.
 */
namespace GalraRo.Comum
{
    public enum VersaoSistema
    {
        HCU = 38476,
        Eletro = 38477
    }
}
