namespace GalraRo.Entidades.Produto.Estoque
{
    /// <summary>
    /// Status of an inventory line (Inventario.Status). A count that matches the stock gives 0 and a mismatch 1
    /// (Inventario.DefinirStatus); a line sent by an integration is still pending.
    /// </summary>
    public enum EnumInventarioStatus
    {
        Pendente = 2
    }
}
