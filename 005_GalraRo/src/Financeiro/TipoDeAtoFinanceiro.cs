/*
 * Lists financial act types in two groups marked by prefix, RECEBER_ for receivables and PAGAR_
 * for payables. Each member is pinned to an explicit code, and the codes ascend within each group
 * but interleave across groups, so the prefix, not the number range, tells the groups apart. Codes
 * are not sequential, so a value cannot be derived from a member's position.
 */
namespace GalraRo.Financeiro
{
    public enum TipoDeAtoFinanceiro
    {
        RECEBER_Antecipacao = 2717,

        RECEBER_Baixa = 2718,

        RECEBER_Cancelamento = 2719,

        RECEBER_Consolidacao = 2720,

        RECEBER_Devolucao = 2721,

        RECEBER_Lucros_e_Perdas = 2722,

        RECEBER_Prorrogacao = 2723,

        RECEBER_Estorno = 12674,
        
        RECEBER_Cobranca_Escritural = 18651,

        RECEBER_Autorizacao_de_Recebimento = 23550,

        RECEBER_Adiantamento = 23739,

        /// <summary>
        /// This identifier contains an accented é, unlike PAGAR_Credito_Adiantamento, so references
        /// must spell it exactly that way.
        /// </summary>
        RECEBER_Crédito_Adiantamento = 23744,

        RECEBER_Ajuste_de_Dados = 27169,

        RECEBER_Desconto_Doc_em_Banco = 28364,

        RECEBER_Alteracao_de_Encargos = 29191,

        RECEBER_Antecipacao_Financeira = 29852,

        RECEBER_Baixa_Devolvida = 36219,

        RECEBER_Credito_Cartao = 36908,

        RECEBER_Tarifa_Antecipada_Cobranca_Escritural = 37623,

        RECEBER_Transferencia_para_Debito = 37776,

        RECEBER_Cancelamento_Credito_Cartao = 37789,

        RECEBER_Antecipacao_Cartao = 38032,

        /// <summary>
        /// Payable members start here; for example, 2357 is lower than every receivable code, while
        /// 8127 falls between the receivable codes 2723 and 12674.
        /// </summary>
        PAGAR_Prorrogacao = 2357,

        PAGAR_Antecipacao = 2358,

        PAGAR_Baixa = 2372,

        PAGAR_Lucros_e_Perdas = 2399,

        PAGAR_Cancelamento = 2405,

        PAGAR_Devolucao = 2407,

        PAGAR_Consolidacao = 2439,

        PAGAR_Fechamento_de_Bordero = 2852,

        PAGAR_Autorizacao = 8127,

        PAGAR_Desautorizacao = 8128,

        PAGAR_Estorno = 10066,

        PAGAR_Agendamento = 16986,

        PAGAR_Autorizacao_de_Pagamento = 20669,

        PAGAR_Adiantamento = 23709,

        PAGAR_Credito_Adiantamento = 23724,

        PAGAR_Transferencia_para_credito = 37775,

        /// <summary>
        /// Has no RECEBER_ counterpart.
        /// </summary>
        PAGAR_Visto = 38396
    }
}
