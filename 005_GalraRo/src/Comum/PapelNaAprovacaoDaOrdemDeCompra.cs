namespace GalraRo.Comum
{
    /// <summary>
    /// Values of the parameter PAPEL_NA_APROVACAO_DA_ORDEM_DE_COMPRA: the user's role when approving a purchase order
    /// (the same codes the purchase-order and branch repositories compare against).
    /// </summary>
    public enum PapelNaAprovacaoDaOrdemDeCompra
    {
        Visto = 38398,
        Aprovacao = 38399
    }
}
