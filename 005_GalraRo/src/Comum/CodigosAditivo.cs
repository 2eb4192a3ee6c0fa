namespace GalraRo.Comum
{
    /// <summary>
    /// Each value is a fixed code and must match the stored record with that number; renumbering
    /// breaks existing data lookups.
    /// </summary>
    public enum CodigosAditivo
    {
        CodigoParaIntegracaoExternaFormaPagamento = 34755,
        CodigoParaIntegracaoExternaTipoDocumentomento = 27879,
        CodigoParaIntegracaoExternaAdministradoraCartao = 27880,

        CodigoParaCaixaPadrao = 16139,
        //Responsável para Autorizar Títulos do Contas a Pagar / centro de custo
        CodigoParaFuncionarioResponsavelParaAutorizacaoDoContasPagarPorCentroDeCusto = 37537,
    }
}
