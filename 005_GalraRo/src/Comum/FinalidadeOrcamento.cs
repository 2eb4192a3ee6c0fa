/*
 * Budget purpose, consumption or resale, with implicit values 0 and 1 and Descriptions "C" and
 * "R".
 */
using GalraRo.Core.Enums;
using GalraRo.Data.NHibernate.Mapping.EnumMapper;
using System.ComponentModel;

namespace GalraRo.Comum
{
    public enum FinalidadeOrcamento
    {
        [Description("C")]
        Consumo,

        [Description("R")]
        Revenda
    }
}
