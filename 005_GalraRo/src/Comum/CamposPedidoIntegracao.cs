namespace GalraRo.Comum
{
    /// <summary>
    /// Order fields a TpO sets through its integration attributes, passed as their record id to
    /// ITipoOperacaoRepository.ObterIntegracao. The code was chosen (none is given in the code base).
    /// </summary>
    public enum CamposPedidoIntegracao
    {
        /// <summary>Comma-separated codes of the warehouses an order of the TpO may leave from.</summary>
        DepositoPedido = 40102
    }
}
