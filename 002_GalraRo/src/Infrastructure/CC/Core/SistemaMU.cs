namespace GalraRo.Infrastructure.CC.Core
{
    /// <summary>
    /// The front end a call comes from.
    /// </summary>
    public enum SistemaMU
    {
        NENHUM,
        MicroWeb,
        Estoque
    }
}
