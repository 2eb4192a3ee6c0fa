using System;
using System.ComponentModel;
using System.Linq;

namespace GalraRo
{
    public static class EnumExtensions
    {
        /// <summary>
        /// The member's [Description] text, or its name when it has none.
        /// </summary>
        public static string ToDescriptionString(this Enum valor) =>
            valor.GetType().GetField(valor.ToString())?.GetCustomAttributes(typeof(DescriptionAttribute), false)
                .Cast<DescriptionAttribute>().FirstOrDefault()?.Description ?? valor.ToString();
    }
}
