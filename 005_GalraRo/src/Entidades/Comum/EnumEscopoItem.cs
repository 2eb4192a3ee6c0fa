namespace GalraRo.Entidades.Comum
{
    /// <summary>
    /// Scope (RESCOPO) given to an Item: records of the delivery address scope (7, the scope the
    /// address entities pass) and parameter records, the one lower scope that is kept.
    /// </summary>
    public enum EnumEscopoItem
    {
        Parametrizacao = 1,
        EnderecoEntrega = 7
    }
}
