/*
 * Makes Json.NET write and read dates as year-month-day with 24-hour time to the second.
 */
using Newtonsoft.Json.Converters;

namespace GalraRo.Comum.JsonConverters
{
    public class ConterDataParaAnoDiaMesHoraMinutoSegundo : IsoDateTimeConverter
    {
        public ConterDataParaAnoDiaMesHoraMinutoSegundo()
        {
            // The format has no fraction or offset, so neither is written.
            base.DateTimeFormat = "yyyy-MM-dd HH:mm:ss";
        }
    }
}
