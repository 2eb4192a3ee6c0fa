/*
 * Whether a sale is made to order, and if so automatically or manually.
 */
using GalraRo.Data.NHibernate.Mapping.EnumMapper;

namespace GalraRo.Venda
{
    public enum TipoVendaSobEncomenda
    {
        NaoHaEncomenda = 0,
        Automatica = 1,
        Manual = 2
    }
}
