/*
 * Severity of an alert on a quote item: informational or critical.
 */
using GalraRo.Core.Enums;
using GalraRo.Data.NHibernate.Mapping.EnumMapper;

namespace GalraRo.Venda
{
    public enum TipoAlertaItemOrcamento
    {
        Info = 0,
        Critico = 1
    }
}
