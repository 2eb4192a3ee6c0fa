/*
 * Integration record situations, from pending send through processed with success or error,
 * excluded, cancelled and resolved.
 */
namespace GalraRo.Comum
{
    public enum SituacaoIntegracaoSistema
    {
        PendenteEnvio = 38618,
        Enviado = 38619,
        ProcessadoComSucesso = 38620,
        ProcessadoComErro = 38621,
        Excluido = 38680,
        ExcluidoComSucesso = 39849,
        Cancelado = 38681,
        Resolvido = 38682
    }

}
