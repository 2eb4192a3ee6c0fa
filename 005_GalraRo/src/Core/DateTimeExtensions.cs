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
        /// The last second of the day (23:59:59), the inclusive end of a date filter.
        /// </summary>
        public static DateTime ToLastDayTime(this DateTime data) => data.Date.AddDays(1).AddSeconds(-1);

        /// <summary>
        /// A date, a nullable date or a date text as DateTime; null or empty gives DateTime.MinValue.
        /// </summary>
        public static DateTime ToDateTime(this object valor) =>
            valor == null || valor as string == string.Empty ? DateTime.MinValue : Convert.ToDateTime(valor);
    }
}
