namespace GalraRo.Common.Constants
{
    /// <summary>
    /// Service types of a schedule (AgendamentoServico.IdTipoServico) that PrecoService.GravarPesquisaPendente runs.
    /// </summary>
    public enum WmsTipoServico
    {
        AtualizarPesquisaPendente = 1,
        AtualizarPesquisaCusto = 2
    }
}
