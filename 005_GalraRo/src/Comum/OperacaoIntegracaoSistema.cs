/*
 * Codes for system integration operations: master-data registrations, stock balance and inventory
 * records, entry confirmation, separation and conferencing events, and stock-movement status
 * queries. Values are explicit and declared out of numeric order, so a member's name, not its
 * position, fixes its number.
 */
namespace GalraRo.Comum
{
    public enum OperacaoIntegracaoSistema
    {
        CadastroUnidadeMedida = 38605,
        CadastroUnidadeCarga = 38606,
        CadastroUnidadeAcondicionamento = 38607,
        CadastroTipoEstoque = 38608,
        CadastroTipoEstoqueDepositante = 38609,
        CadastroClasseProduto = 38610,
        CadastroProduto = 38611,
        CadastroEmbalagem = 38612,
        CadastroMotivoAcertoEstoque = 38613,
        RegistroBatimentoSaldo = 38614,
        RegistroInventario = 38615,
        RegistroDocumentoEntrada = 38616,
        ProcessoConfirmacaoEntrada = 38617,
        /// <summary>
        /// This block holds 38650 and 38652 to 38659 in mixed order; 38651 is not taken by any
        /// member.
        /// </summary>
        CancelamentoPedido = 38658,
        EventoNotaVenda = 38659,
        BaixaSaldo = 38657,
        RetornoNotaVenda = 38656,
        ConfirmacaoSeparacaoNotaSaida = 38655,
        ConfirmacaoSeparacaoPedidoVenda = 38654,
        ConferenciaNotaSaida  = 38653,
        ConferenciaPedidoVenda = 38652,
        ConferenciaEntrada = 38650,
        /// <summary>
        /// The stock-control movement operations from here on use the consecutive range 40201 to
        /// 40213, in declaration order.
        /// </summary>
        AtualizarEstoqueControleEstoque = 40201,
        TratarMovimentacaoEstoque = 40202,
        RetornarStatusMovimentacaoEstoque = 40203,
        RetornarStatusMovimentoAVista = 40204,
        RetornarStatusMovimentoFaturado = 40205,
        RetornarStatusMovimentoReserva = 40206,
        RetornarStatusEstoqueProduto = 40207,
        AtualizarLocalFisico = 40208,
        RetornarStatusMovimentoParcial = 40209,
        RetornarStatusMovimentoAVistaLote = 40210,
        RetornarStatusMovimentoFaturadoLote = 40211,
        RetornarStatusMovimentoReservaLote = 40212,
        RetornarStatusMovimentoOuvidoria = 40213,
    }
}
