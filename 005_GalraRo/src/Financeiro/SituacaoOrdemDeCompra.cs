namespace GalraRo.Financeiro
{
    /// <summary>
    /// Situation codes of a purchase order (ORDEMDECOMPRA_R.RSITUACAO) for which no approver is
    /// listed.
    /// </summary>
    public enum SituacaoOrdemDeCompra
    {
        PedidoCancelado = 27460,
        PedidoGerado = 27461
    }
}
