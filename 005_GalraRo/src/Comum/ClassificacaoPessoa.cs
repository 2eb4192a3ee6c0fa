namespace GalraRo.Comum
{
    /// <summary>
    /// Category code of a person's classification for the registers whose parameters are read by
    /// person (as CategoriaPessoa for suppliers).
    /// </summary>
    public enum ClassificacaoPessoa
    {
        Representante = 2123,
        Transportadora = 2124,
        Vendedor = 2126
    }
}
