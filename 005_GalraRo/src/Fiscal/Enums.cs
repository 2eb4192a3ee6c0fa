/*
 * Enums for fiscal notes and electronic note status. Through StringValue, each member is tied to a
 * short code and a display text. Each enum gets a TypeConverter built from the generic
 * EnumConverter in the NHibernate enum-mapper namespace. No member sets an explicit number, so
 * each member's integer is its position counted from zero, and it differs from its code.
 * Reordering members changes their integers but not their codes.
 */
using GalraRo.Core.Enums;
using GalraRo.Data.NHibernate.Mapping.EnumMapper;
using System.ComponentModel;

namespace GalraRo.Fiscal
{
    /// <summary>
    /// Two members: the entry note has code E at position 0, and the exit note has code S at
    /// position 1.
    /// </summary>
    [TypeConverter(typeof(EnumConverter<TipoNotaFiscalLogOperacaoEntradaSaida>))]
    public enum TipoNotaFiscalLogOperacaoEntradaSaida
    {
        [StringValue("E", "Nota Fiscal Entrada")]
        NotaFiscalEntrada,

        [StringValue("S", "Nota Fiscal Entrada")]
        NotaFiscalSaida
    }

    /// <summary>
    /// The codes here are two letters, NF and CF, unlike the single-character codes of the other
    /// enums.
    /// </summary>
    [TypeConverter(typeof(EnumConverter<TipoNotaFiscal>))]
    public enum TipoNotaFiscal
    {
        [StringValue("NF", "Nota Fiscal")]
        NotaFiscal,

        [StringValue("CF", "Cupom Fiscal")]
        CupomFiscal
    }

    /// <summary>
    /// Status of an electronic note, formed by a phase (Envio, Cancelamento, Inutilização,
    /// Contingência, plus denial) combined with a stage that runs from communication failure to
    /// success. It has 34 members, at positions 0 to 33. Every code in it is distinct, but the
    /// codes do not follow member order.
    /// </summary>
    [TypeConverter(typeof(EnumConverter<SituacaoNFe>))]
    public enum SituacaoNFe
    {
        [StringValue("", "Sem situação de nota fiscal eletrônica")]
        SemSituacao,

        [StringValue("A", "Envio-Falha de Comunicação")]
        EnvioFalhaComunicacao,

        [StringValue("J", "Cancelamento-Falha de Comunicação")]
        CancelamentoFalhaComunicacao,

        [StringValue("L", "Inutilização-Falha de Comunicação")]
        InutilizacaoFalhaComunicacao,

        [StringValue("H", "Contingência-Aguardando Envio")]
        ContingenciaAguardandoEnvio,

        [StringValue("C", "Envio-Sem Retorno")]
        EnvioSemRetorno,

        [StringValue("K", "Cancelamento-Sem Retorno")]
        CancelamentoSemRetorno,

        [StringValue("M", "Inutilização-Sem Retorno")]
        InutilizacaoSemRetorno,

        [StringValue("E", "Contingência-Sem Retorno")]
        ContingenciaSemRetorno,

        [StringValue("B", "Envio-Com Rejeição")]
        EnvioComRejeicao,

        [StringValue("P", "Cancelamento-Com Rejeição por Inconsistência")]
        CancelamentoComRejeicaoPorInconsistencia,

        [StringValue("N", "Cancelamento-Com Rejeição por Nota Inexistente")]
        CancelamentoComRejeicaoPorNotaInexistente,

        [StringValue("Q", "Inutilização-Com Rejeição")]
        InutilizacaoComRejeicao,

        [StringValue("G", "Contingência-Com Rejeição")]
        ContingenciaComRejeicao,

        /// <summary>
        /// Example of code versus integer: this member has code 1, but as the fifteenth member its
        /// integer is 14. The digit codes 1 to 9 are spread over the awaiting-send, awaiting
        /// back-office and in-processing stages, out of numeric order.
        /// </summary>
        [StringValue("1", "Envio-Aguardando Envio para SEFAZ")]
        EnvioAguardandoEnvioParaSEFAZ,

        [StringValue("4", "Cancelamento-Aguardando Envio para SEFAZ")]
        CancelamentoAguardandoEnvioParaSEFAZ,

        [StringValue("3", "Inutilização-Aguardando Envio para SEFAZ")]
        InutilizacaoAguardandoEnvioParaSEFAZ,

        [StringValue("5", "Contingênca-Aguardando Envio para SEFAZ")]
        ContingencaAguardandoEnvioParaSEFAZ,

        [StringValue("6", "Envio-Aguardando Processamento Retaguarda")]
        EnvioAguardandoProcessamentoRetaguarda,

        [StringValue("8", "Cancelamento-Aguardando Processamento Retaguarda")]
        CancelamentoAguardandoProcessamentoRetaguarda,

        [StringValue("7", "Inutilização-Aguardando Processamento Retaguarda")]
        InutilizacaoAguardandoProcessamentoRetaguarda,

        [StringValue("9", "Contingência-Aguardando Processamento Retaguarda")]
        ContingenciaAguardandoProcessamentoRetaguarda,

        [StringValue("2", "Envio-Em Processamento na SEFAZ")]
        EnvioEmProcessamentoNaSEFAZ,

        [StringValue("X", "Cancelamento-Em Processamento na SEFAZ")]
        CancelamentoEmProcessamentoNaSEFAZ,

        [StringValue("Y", "Inutilização-Em Processamento na SEFAZ")]
        InutilizacaoEmProcessamentoNaSEFAZ,

        [StringValue("Z", "Contingência-Em Processamento na SEFAZ")]
        ContingenciaEmProcessamentoNaSEFAZ,

        /// <summary>
        /// Success stages for Envio, Inutilização and Contingência sit here. The denial and
        /// cancellation success members come last, at positions 32 and 33.
        /// </summary>
        [StringValue("R", "Envio-Processado Com Sucesso")]
        EnvioProcessadoComSucesso,

        [StringValue("T", "Inutilização-Processado Com Sucesso")]
        InutilizacaoProcessadoComSucesso,

        [StringValue("V", "Contingência-Processado Com Sucesso")]
        ContingenciaProcessadoComSucesso,

        [StringValue("U", "Contingência-Aguardando Envio para SEFAZ [ DPEC ]")]
        ContingenciaAguardandoEnvioParaSEFAZDPEC,

        [StringValue("O", "Contingência-Em Processamento na SEFAZ [ DPEC ]")]
        ContingenciaEmProcessamentoNaSEFAZDPEC,

        /// <summary>
        /// This is the only two-character code in this enum. Code D on the next member belongs to
        /// the processed denial.
        /// </summary>
        [StringValue("99", "Denegada-Aguardando denegação da nota fiscal")]
        DenegadaAguardandoDenegacaoNotaFiscal,

        [StringValue("D", "Denegação-Processado Com Sucesso")]
        DenegacaoProcessadoComSucesso,

        [StringValue("S", "Cancelamento-Processado Com Sucesso")]
        CancelamentoProcessadoComSucesso
    }

    /// <summary>
    /// Tax treatment categories for fiscal messages, one distinct letter each, at positions 0 (A)
    /// through 9 (T).
    /// </summary>
    [TypeConverter(typeof(EnumConverter<UtilizacaoMensagemFiscal>))]
    public enum UtilizacaoMensagemFiscal
    {
        [StringValue("A", "Tributação Anterior")]
        TributacaoAnterior,

        [StringValue("S", "Substituição Tributária")]
        SubstituicaoTributaria,

        [StringValue("I", "Isento")]
        Isento,

        [StringValue("N", "Não Trinutado")]
        NaoTributado,

        [StringValue("P", "Tributação Suspensa")]
        TributacaoSuspensa,

        [StringValue("D", "Tributação Diferida")]
        TributacaoDiferida,

        [StringValue("B", "Base Reduzida")]
        BaseReduzida,

        [StringValue("O", "Outros não Tributados")]
        Outros,

        [StringValue("M", "Imune")]
        Imune,

        [StringValue("T", "Trinutado")]
        Tributado
    }

    [TypeConverter(typeof(EnumConverter<TipoMensagemFiscal>))]
    public enum TipoMensagemFiscal
    {
        [StringValue("I", "ICMS")]
        ICMS,

        [StringValue("P", "IPI")]
        IPI
    }
}
