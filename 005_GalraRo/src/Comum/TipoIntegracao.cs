namespace GalraRo.Comum
{
    /// <summary>
    /// Integration attributes of a TpO, passed as their record id to ITipoOperacaoRepository.ObterIntegracao.
    /// The code was chosen (none is given in the code base): real data will not match it.
    /// </summary>
    public enum TipoIntegracao
    {
        FeiraPark = 40101
    }
}
