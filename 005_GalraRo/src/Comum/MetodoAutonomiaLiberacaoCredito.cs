/*
 * Credit-release autonomy method: percentage increase, value band, or both combined.
 */
namespace GalraRo.Comum
{
    public enum MetodoAutonomiaLiberacaoCredito
    {
        PercentualAcrescimo = 27811,
        ValorFaixa = 27812,
        PercentualAcrescimoEValorFaixa = 27813
    }
}
