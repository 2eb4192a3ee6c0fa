namespace GalraRo.Comum
{
    /// <summary>
    /// Kind of a unique key; its name (description) goes between "##" marks in front of the key's
    /// identifier.
    /// </summary>
    public enum ChaveUnicaPrefixo
    {
        LISTA_CARGA,
        LoteInternoProduto,
        NOTA_FISCAL,
        PedidoSaidaVenda
    }
}
