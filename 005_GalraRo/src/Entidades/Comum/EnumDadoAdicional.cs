namespace GalraRo.Entidades.Comum
{
    /// <summary>
    /// Item codes that group the additional data of the client register (DadoAdicional.Item). Item oids up to
    /// DADOS_DO_CADASTRO_ADICIONAL_ULTIMO are such groups (7 is the empty oid), higher ones are elements.
    /// </summary>
    public enum EnumDadoAdicional
    {
        DADOS_DO_CADASTRO_ADICIONAL_GERAL = 1,
        DADOS_DO_CADASTRO_ADICIONAL_GERAL2 = 2,
        DADOS_DO_CADASTRO_ADICIONAL_GERAL3 = 3,
        DADOS_DO_CADASTRO_ADICIONAL_GERAL6 = 6,
        DADOS_DO_CADASTRO_ADICIONAL_ULTIMO = 7
    }
}
