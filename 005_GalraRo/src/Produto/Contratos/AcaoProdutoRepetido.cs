namespace GalraRo.Produto.Contratos
{
    /// <summary>
    /// What adding a product already on the quotation does; without a value a new item is added.
    /// </summary>
    public enum AcaoProdutoRepetido
    {
        IncrementarQuantidade
    }
}
