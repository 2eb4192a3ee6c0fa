/*
 * Product availability codes, from regular line through discontinued, gift, special order and
 * clearance, each with an explicit value.
 */
namespace GalraRo.Comum
{
    public enum Disponibilidade
    {
        BotaFora = 32260,
        Brinde = 21081,
        DeLinha = 21073,
        Encomenda = 21077,
        ForaDeLinha = 21069,
        ForaDoMix = 29105,
        NaoDisponivelParaVenda = 21085,
        PontaDeEstoque = 32246,
        Saldao = 32410
    }

}
