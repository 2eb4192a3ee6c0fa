/*
 * Credit situation indices with implicit values: Bloqueio 0, MaiorAtraso 1, LimiteCredito 2.
 */
namespace GalraRo.Comum
{
    public enum IndiceSituacaoCrediario
    {
        Bloqueio,
        MaiorAtraso,
        LimiteCredito
    }
}
