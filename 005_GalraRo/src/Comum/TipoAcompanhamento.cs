/*
 * Follow-up types for approvals, releases, blocks, alerts and credit. Values are explicit, not
 * contiguous and not in declaration order, so a new member needs its own unused number.
 */
namespace GalraRo.Comum
{
    public enum TipoAcompanhamento
    {
        Vistar = 38441,
        Aprovar = 38442,
        Liberado = 2158,
        Gerado_pelo_WEB_Autorizacao_de_Pagamento = 37559,
        Indeterminado = 7,
        AguardandoEnvio = 23134,
        Bloqueado = 2157,
        OrdemNaoAprovada = 30822,
        NotaDeCredito = 15932,
        ENVIADO_ALERTA_POR_EMAIL_PELA_FALTA_DE_AUTORIZACAO_CP = 37560,
        ItemPedidoVenda = 38443,
        IncluirCredito = 38444,
        Orcamento = 40220,
    }
}
