/*
 * Adds delivery, exit and sale dates plus coupon data to the shared header. Two read-only
 * properties derive from TipoEntrega on each read, one as a description and one as an enum item
 * value.
 */
using GalraRo.Comum;
using GalraRo.Core;
using GalraRo.Core.Enums;
using GalraRo.Core.Reflection;
using System;

namespace GalraRo.Fiscal.Contratos.NotaFiscal.Saida
{
    public class NotaFiscalSaidaContract : NotaFiscalContract
    {
        public Nullable<DateTime> DataEntrega { get; set; }
        public Nullable<DateTime> DataSaida { get; set; }

        /// <summary>
        /// Read from the sale's date through the Venda mapping path.
        /// </summary>
        [Map("Venda.Data")]
        public Nullable<DateTime> DataVenda { get; set; }
        public string DescricaoTipoEntrega => EnumHelper.GetItemDescription(typeof(TipoEntrega), TipoEntrega.ToString());
        public string NumeroCupom { get; set; }
        public string SerieCupom { get; set; }
        public TipoEntrega TipoEntrega { get; set; }
        /// <summary>
        /// Gives EnumHelper's item value for TipoEntrega, not the description above.
        /// </summary>
        public string SiglaTipoEntrega => EnumHelper.GetItemValue(TipoEntrega);
    }
}
