/*
 * Three enums of fixed numeric codes: identifiers for additional-data attributes, the situations a
 * financial document can be in, and the types of financial commitment. Every member has an
 * explicit value, so members can be reordered or inserted without changing any existing number.
 */
namespace GalraRo.Comum
{
    public enum CodigosDadoAdicional
    {
        AreaVendaPrecoCompraFranquia = 38076,
        CodigoFilialPromocaoFranquia = 38077,
        CodigoParaIntegracaoExterna = 34755,
        InscricaoEstadualPessoaJuridica = 3009,
        InscricaoEstadualPessoaFisica = 28252,
        InscricaoSuframa = 18028,
        CpfCnpj = 9038,
        ClassificacaoUnidadeWms = 38595,
        WMS_TipoDeEstoqueDisponivel = 38599,
        Contribuinte = 17648,
        ParametroUtilizaIntegracaoAntecipa = 39982,
        ParametroExibirQuantidadeEmEstoqueNoGridDoOrcamento = 33258,
        //Atributos Banco/Agência/Conta Corrente
        BancoParaCreditoContaCorrente = 16983,
        AgenciaParaCreditoContaCorrente = 16984,
        ContaCorrenteParaCredito = 16985,
        // Transportadora do ecommerce
        TransportadoraVtex = 39630,
        TransportadoraTrayCorp = 38805,
        TransportadoraTrayVarejo = 39218,
        TransportadoraIderis = 39341,
    }

    /// <summary>
    /// The situations are not numbered in sequence. A new member needs its own explicit number: one
    /// added after Antecipado without a value would silently become 39986.
    /// </summary>
    public enum CodigosSituacaoDocumentoFinanceiro
    {
        Pago = 2346,
        EmAberto = 2347,
        Cancelado = 2348,
        EmPagamento = 2371,
        Efetivado = 2396,
        Lucros_e_Perdas = 2401,
        Devolvido = 2417,
        Exportado = 15473,
        PagamentoSolicitado = 30200,
        Antecipado = 39985
    }

    /// <summary>
    /// Commitment types. Values are explicit and not in ascending order, so Duplicata (11828) is
    /// lower than NotaDeCredito (15932), which is declared before it.
    /// </summary>
    public enum CodigosTipoCompromisso
    {
        NotaDeCredito = 15932,
        Duplicata = 11828,
        Adiantamento = 23669,
        Carne = 21519,
        CartoDeCredito = 16200,
        ChequeDeTerceiros = 30566,
        Financeira = 17752,
        FinanceiraCarne = 26572,
        FinanceiraCheque = 26578,
        AdministradoraCartao = 17763
    }
}
