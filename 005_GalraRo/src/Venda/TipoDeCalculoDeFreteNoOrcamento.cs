namespace GalraRo.Venda
{
    /// <summary>
    /// Values are fixed external codes, not ordinals. There is no zero member, so a default
    /// instance matches no calculation type.
    /// </summary>
    public enum TipoDeCalculoDeFreteNoOrcamento
    {
        /// <summary>
        /// Utiliza o valor de Cobrança por Roteiro da(s) tabela(s) de valor de frete.
        /// </summary>
        ValorPorRoteiro = 38566,
        /// <summary>
        /// Utiliza o percentual de Cobrança por Roteiro da(s) tabela(s) de perfil(is) de carga.
        /// </summary>
        PercentualPorRoteiro = 38567,
        /// <summary>
        /// Utiliza a combinação de transportadora e faixa de valor do orçamento da tabela de valor de frete selecionada. (apenas se empresa for SIMPLES NACIONAL)
        /// </summary>
        TransportadoraEFaixaDeValor = 38568,
        /// <summary>
        /// Não efetua cálculo de frete automático, apenas informado pelo usuário.
        /// </summary>
        SemCalculoAutomatico = 38579
    }
}
