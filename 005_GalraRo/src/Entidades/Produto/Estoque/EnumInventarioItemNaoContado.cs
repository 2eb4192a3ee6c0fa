namespace GalraRo.Entidades.Produto.Estoque
{
    /// <summary>
    /// How an inventory line's item was left uncounted (Inventario.ItemNaoContado); Nenhum for a counted item.
    /// </summary>
    public enum EnumInventarioItemNaoContado
    {
        Nenhum = 0
    }
}
