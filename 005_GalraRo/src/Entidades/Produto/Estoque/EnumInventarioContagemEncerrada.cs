namespace GalraRo.Entidades.Produto.Estoque
{
    /// <summary>
    /// Whether the count of an inventory line is closed (Inventario.ContagemEncerrada).
    /// </summary>
    public enum EnumInventarioContagemEncerrada
    {
        Nao = 0
    }
}
