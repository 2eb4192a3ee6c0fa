/*
 * Sale or budget situations, each tied by StringValue to a description and a stored Value text.
 * Conversion goes through EnumConverter<SituacaoVenda>, and JSON goes through
 * SituacaoVendaConverter. Values 0 to 5 equal their Value texts. From 6 onward the text is a
 * letter that does not follow numeric order.
 */
using GalraRo.Comum.JsonConverters;
using GalraRo.Core.Enums;
using GalraRo.Data.NHibernate.Mapping.EnumMapper;
using Newtonsoft.Json;
using System.ComponentModel;

namespace GalraRo.Comum
{
    [TypeConverter(typeof(EnumConverter<SituacaoVenda>))]
    [JsonConverter(typeof(SituacaoVendaConverter))]
    public enum SituacaoVenda
    {
        [StringValue(Description = "Aguardando liberação", Value = "0")]
        AguardandoLiberacao = 0,

        [StringValue(Description = "Aguardando faturamento", Value = "1")]
        AguardandoFaturamento = 1,

        [StringValue(Description = "Faturado", Value = "2")]
        Faturado = 2,

        [StringValue(Description = "Cancelado", Value = "3")]
        Cancelado = 3,

        [StringValue(Description = "Não aprovado", Value = "4")]
        NaoAprovado = 4,

        [StringValue(Description = "Pendente", Value = "5")]
        Pendente = 5,

        /// <summary>
        /// The letters are not sequential: 6 is "A", 7 is "E", 8 is "H", 13 is "I" and 14 is "C".
        /// Only each attribute fixes the pairing; neither position nor alphabet does.
        /// </summary>
        [StringValue(Description = "Apenas orçando, não faz reserva de estoque", Value = "A")]
        ApenasOrcandoNaoFazReservaEstoque = 6,

        [StringValue(Description = "Orcamento de venda aguardando transferência", Value = "E")]
        AguardandoTransferencia = 7,

        [StringValue(Description = "Faturado parcialmente", Value = "H")]
        FaturadoParcialmente = 8,

        [StringValue(Description = "Confirmação da montagem do orçamento interno", Value = "M")]
        ConfirmacaoMontagemOrcamentoInterno = 9,
        
        [StringValue(Description = "Orçamento aguardando produção", Value = "P")]
        OrcamentoAguardandoProducao = 10,

        [StringValue(Description = "Orçamento em produção", Value = "Q")]
        OrcamentoEmProducao = 11,

        [StringValue(Description = "Orçamento aprovado com alteração", Value = "R")]
        OrcamentoAprovadoComAlteracao = 12,

        [StringValue(Description = "Incluído", Value = "I")]
        Incluido = 13,

        [StringValue(Description = "Carregado", Value = "C")]
        Carregado = 14,

        [StringValue(Description = "Cálculo incompleto", Value = "N")]
        CalculoIncompleto = 15,

        /// <summary>
        /// This is the last member, 16 with Value "T". The letters already used are A, C, E, H, I,
        /// M, N, P, Q, R and T.
        /// </summary>
        [StringValue(Description = "Liberação de faturamento (produção de terceiro)", Value = "T")]
        LiberacaoFaturamentoProducaoTerceiro = 16
        
    }
}
