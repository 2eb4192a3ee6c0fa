/*
 * Lets TypeConverter-based code turn the text codes kept by EnumHelper into members of T and back.
 * Every other source or target type is left to the base TypeConverter.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using GalraRo.Core.Enums;

namespace GalraRo.Data.NHibernate.Mapping.EnumMapper
{
    /// <summary>
    /// Converts an enum to and from its stored code (StringValue.Value).
    /// </summary>
    public class EnumConverter<T> : TypeConverter where T : struct
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType) =>
            sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType) =>
            destinationType == typeof(string) || base.CanConvertTo(context, destinationType);

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value) =>
            value is string codigo ? EnumHelper.GetItemByValue(typeof(T), codigo) : base.ConvertFrom(context, culture, value);

        /// <summary>
        /// Only a boxed T becomes its code. A value of any other type, even another enum, goes to
        /// the base converter.
        /// </summary>
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType) =>
            destinationType == typeof(string) && value is T ? EnumHelper.GetItemValue(value) : base.ConvertTo(context, culture, value, destinationType);
    }
}
