/*
 * External systems the program integrates with, each identified by an explicit code. The values
 * are not consecutive, so a new system needs its own unused number.
 */
using GalraRo.Core.Enums;
using GalraRo.Data.NHibernate.Mapping.EnumMapper;

namespace GalraRo.Comum
{
    public enum TipoIntegracaoSistema
    {
        WMS = 38604,

        VTEX = 38729,

        CiaShop = 38730,

        SkyHub = 38731,

        Tray_Corp = 39215,

        Tray_Varejo = 39338,

        Ideris = 39598,

        REST_GalraRo = 39664,

        Roteirizador = 39733,

        Integrador_de_Terceiros= 39779,

        WmsDelage = 40037,

        GeraNotaCompletaRomaneio = 40100,

        Bluesoft = 40110

    }
}
