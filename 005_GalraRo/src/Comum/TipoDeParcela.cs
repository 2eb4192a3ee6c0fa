/*
 * Instalment kinds: cash, down payment, on presentation, or split into instalments, each with an
 * explicit code.
 */
using GalraRo.Core.Enums;
using System.ComponentModel;

namespace GalraRo.Comum
{
    [TypeConverter(typeof(TipoDeParcela))]
    public enum TipoDeParcela
    {
        AVista = 1159,
        Entrada = 1160,
        ContraApresentacao = 1161,
        Parcelado = 2311
    }
}
