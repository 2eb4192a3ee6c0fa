/*
 * Conferencing situations, each tied by StringValue to a display description and a stored Value
 * text. From 0 to 10 the number and the Value text match. From 11 onward the text switches to
 * letters: AguardandoMontagemDeCargaParaFaturamentoDaEntrega is 11 with "A", and ConferidaSemLote
 * is 24 with "N". The TypeConverter attribute hands conversion of the type to
 * EnumConverter<SituacaoConferencia>. The JsonConverter attribute makes Newtonsoft.Json use
 * SituacaoConferenciaConverter when reading or writing it.
 */
using GalraRo.Comum.JsonConverters;
using GalraRo.Core.Enums;
using GalraRo.Data.NHibernate.Mapping.EnumMapper;
using Newtonsoft.Json;
using System.ComponentModel;

namespace GalraRo.Comum
{
    [TypeConverter(typeof(EnumConverter<SituacaoConferencia>))]
    [JsonConverter(typeof(SituacaoConferenciaConverter))]
    public enum SituacaoConferencia
    {
        [StringValue(Description = "Não necessita de conferência", Value = "0")]
        NaoNecessitaDeConferencia = 0,

        [StringValue(Description = "Aguardando conferência", Value = "1")]
        AguardandoConferencia = 1,

        [StringValue(Description = "Parcialmente conferido", Value = "2")]
        ParcialmenteConferido = 2,

        [StringValue(Description = "Conferido", Value = "3")]
        Conferido = 3,

        [StringValue(Description = "Dispensado de conferência", Value = "4")]
        DispensadoDeConferencia = 4,

        [StringValue(Description = "Impressão Automática", Value = "5")]
        ImpressaoAutomatica = 5,

        [StringValue(Description = "Aguardando separação de lotes", Value = "6")]
        AguardandoSeparacaoDeLotes = 6,

        [StringValue(Description = "Parcialmente reconferido", Value = "7")]
        ParcialmenteReconferido = 7,

        [StringValue(Description = "Aguardando montagem de carga", Value = "8")]
        AguardandoMontagemDeCarga = 8,

        [StringValue(Description = "Em processo de separacao", Value = "9")]
        EmProcessoDeSeparacao = 9,

        [StringValue(Description = "Aguardando confirmação da ordem de separação", Value = "10")]
        AguardandoConfirmacaoDaOrdemDeSeparacao = 10,

        /// <summary>
        /// This is the first letter code. Number 11 maps to "A", and each later member adds one to
        /// both, so 12 is "B", 13 is "C" and 14 is "D".
        /// </summary>
        [StringValue(Description = "Aguardando montagem de carga para faturamento da entrega", Value = "A")]
        AguardandoMontagemDeCargaParaFaturamentoDaEntrega = 11,

        [StringValue(Description = "Aguardando autorização para pigmentação de tinta", Value = "B")]
        AguardandoAutorizacaoParaPigmentacaoDeTinta = 12,

        [StringValue(Description = "Aguardando confirmação da pigmentação de tinta", Value = "C")]
        AguardandoConfirmacaoDaPigmentacaoDeTinta = 13,

        [StringValue(Description = "Conferido e confirmado com divergência", Value = "D")]
        ConferidoEConfirmadoComDivergencia = 14,

        [StringValue(Description = "Conferido e confirmado", Value = "E")]
        ConferidoEConfirmado = 15,

        [StringValue(Description = "Ausente", Value = "F")]
        Ausente = 16,

        [StringValue(Description = "Separado", Value = "G")]
        Separado = 17,

        [StringValue(Description = "Validação pela PS pelas quantidades", Value = "H")]
        ValidacaoPelaPsPelasQuantidades = 18,

        [StringValue(Description = "Problemas na conferência", Value = "I")]
        ProblemasConferencia = 19,

        [StringValue(Description = "Sem lote pendente", Value = "J")]
        SemLotePendente = 20,

        [StringValue(Description = "Pendente com conferência mais uma vez", Value = "K")]
        PendenteComConferenciaMaisUmaVez = 21,

        /// <summary>
        /// NaoDefinida is 22 ("L"), not 0. The value 0 is NaoNecessitaDeConferencia, which is
        /// therefore also default(SituacaoConferencia).
        /// </summary>
        [StringValue(Description = "Não definida", Value = "L")]
        NaoDefinida = 22,

        [StringValue(Description = "Separação antecipada", Value = "M")]
        SeparacaoAntecipada = 23,

        /// <summary>
        /// This is the last member. Following the pattern, a new one would be 25 with Value "O".
        /// </summary>
        [StringValue(Description = "Conferida sem lote", Value = "N")]
        ConferidaSemLote = 24
    }
}
