/*
 * Integer-backed enums for audit queue status, e-commerce integration platforms and monetization.
 * Every member has an explicit value, so reordering members keeps their numbers.
 */
namespace GalraRo.Integracao
{
    public enum StatusFilaAuditoria
    {
        AguardandoEnvio = 1,

        ErroDeEnvio = 2,

        EnviadoComSucesso = 3
    }

    public enum PlataformaIntegradorECommerce
    {
        TrayCorp = 39215,

        TrayVarejo = 39338,

        Ideris = 39598,

        VTEX = 38729,

        CiaShop = 38730,

        SkyHub = 38731,

        Terceiros = 39779

    }

    public enum TipoMonetizacao
    {
        SemMonetizacao = 1,

        Franquia = 2
    }
}
