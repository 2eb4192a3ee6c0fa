/*
 * Financial fact states numbered 1 to 5; no member is 0, so a default-initialized value matches
 * none.
 */
namespace GalraRo.Financeiro
{
    public enum SituacaoFatoFinanceiro
    {
        Confirmado = 1,
        AguardandoConfirmacao = 2,
        Cancelado = 3,
        Bloqueado = 4,
        Aberto = 5
    }
}
