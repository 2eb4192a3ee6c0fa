using System;

namespace GalraRo.Core
{
    public static class DateTimeExtensions
    {
        /// <summary>
        /// The date at midnight.
        /// </summary>
        public static DateTime GetWithoutTime(this DateTime data) => data.Date;

        /// <summary>
        /// A date, a nullable date or a date text as DateTime; null or empty gives DateTime.MinValue.
        /// </summary>
        public static DateTime ToDateTime(this object valor) =>
            valor == null || valor as string == string.Empty ? DateTime.MinValue : Convert.ToDateTime(valor);
    }
}
