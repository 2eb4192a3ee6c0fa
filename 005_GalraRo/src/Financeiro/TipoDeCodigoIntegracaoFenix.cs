namespace GalraRo.Financeiro
{
    /// <summary>
    /// Result codes returned to the integration per entry. The codes were chosen (none is given in
    /// the code base).
    /// </summary>
    public enum TipoDeCodigoIntegracaoFenix : short
    {
        Sincronizado = 200,
        ErroCampos = 400,
        ErroGeral = 500
    }
}
