/*
 * Declares three enums for fiscal note workflow: the lot conference state of an entry note, the
 * note's pending conference situation, and how a return is settled. Every member carries a
 * StringValue code and label, and each enum has a TypeConverter built on EnumConverter for its own
 * type. Codes usually equal the numeric value; the exceptions marked below matter wherever a
 * stored code is compared with a number.
 */
using System.ComponentModel;
using GalraRo.Core.Enums;
using GalraRo.Data.NHibernate.Mapping.EnumMapper;

namespace GalraRo.Fiscal
{
    [TypeConverter(typeof(EnumConverter<SituacaoConferenciaLoteNotaFiscalEntrada>))]
    public enum SituacaoConferenciaLoteNotaFiscalEntrada
    {
        /// <summary>
        /// Unlike the other members, this code string is not the member's number.
        /// </summary>
        [StringValue("", "Sem conferência")]
        SemConferencia = 0,

        [StringValue("1", "Aguardando entrada")]
        AguardandoEntrada = 1,

        [StringValue("2", "Aguardando emissão de etiqueta")]
        AguardandoEmissaoEtiqueta = 2,

        [StringValue("3", "Aguardando conferência de entrada")]
        AguardandoConferenciaEntrada = 3,

        [StringValue("4", "Entrada conferida")]
        EntradaConferida = 4,

        [StringValue("5", "Em processo de entrada")]
        EmProcessoEntrada = 5
    }

    [TypeConverter(typeof(EnumConverter<SituacaoConferenciaNotaFiscal>))]
    public enum SituacaoConferenciaNotaFiscal
    {
        [StringValue("0", "Nota fiscal gravada sem nenhuma pendência a ser analisada")]
        SemPendencia = 0,

        [StringValue("1", "Aguardando Conferência de Mercadoria")]
        AguardandoConferenciaMercadoria = 1,

        [StringValue("2", "Aguardando Confirmação para Filial Real")]
        AguardandoConfirmacaoParaFilialReal = 2,

        [StringValue("3", "Aguardando Devolução")]
        AguardandoDevolucao = 3,

        [StringValue("4", "Aguardando Cancelamento")]
        AguardandoCancelamento = 4,

        [StringValue("5", "Aguardando atualização estoque - Entrada")]
        AguardandoAtualizacaoEstoqueEntrada = 5,

        /// <summary>
        /// This label uses an en dash where the value 5 label uses a hyphen, so exact label
        /// matching must keep that character.
        /// </summary>
        [StringValue("6", "Aguardando atualização estoque – Saída")]
        AguardandoAtualizacaoEstoqueSaida = 6,

        [StringValue("7", "Aguardando atualização estoque e reservado – Saída")]
        AguardandoAtualizacaoEstoqueEReservaSaida = 7,

        [StringValue("8", "Aguardando Cancelamento com Pedido")]
        AguardandoCancelamentoComPedido = 8,

        [StringValue("9", "Em manutenção")]
        EmManutencao = 9,

        /// <summary>
        /// From here the codes become letters: 10 is C, 11 is E and 12 is F, so these codes cannot
        /// be parsed as the integer value.
        /// </summary>
        [StringValue("C", "Operação Confirmada")]
        OperacaoConfirmada = 10,

        [StringValue("E", "Estorno da conferência")]
        EstornoDeConferencia = 11,

        [StringValue("F", "Aguardando confirmação da entrada")]
        AguardandoConfirmacaoDaEntrada = 12,
    }

    /// <summary>
    /// Return handling choices, values 0 to 3, each with a code equal to its number.
    /// </summary>
    [TypeConverter(typeof(EnumConverter<SituacaoDevolucao>))]
    public enum SituacaoDevolucao
    {
        [StringValue("0", "Não Definido")]
        NaoDefinido = 0,

        [StringValue("1", "Gerar Nota de Crédito")]
        GerarNotaCredito = 1,

        [StringValue("2", "Abater em duplicada aberta")]
        AbaterDuplicata = 2,

        [StringValue("3", "Não alterar financeiro")]
        NaoAlterarfinanceiro = 3
    }
}
