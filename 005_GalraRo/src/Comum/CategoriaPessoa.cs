namespace GalraRo.Comum
{
    /// <summary>
    /// Classification category of a person (the code of the category record).
    /// </summary>
    public enum CategoriaPessoa
    {
        Fornecedor = 2125,
        Financeira = 17752,
        Empresa = 2122
    }
}
