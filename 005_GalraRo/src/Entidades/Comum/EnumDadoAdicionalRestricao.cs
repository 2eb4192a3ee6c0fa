namespace GalraRo.Entidades.Comum
{
    /// <summary>
    /// Restriction of an additional-data attribute (DadoAdicional.Restricao): one value per element, up to
    /// Maximo values per element, or a value unique over all elements.
    /// </summary>
    public enum EnumDadoAdicionalRestricao
    {
        Unico = 1,
        Multiplo = 2,
        Condicao = 3
    }
}
