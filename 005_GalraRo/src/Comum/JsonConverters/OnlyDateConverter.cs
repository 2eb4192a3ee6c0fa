/*
 * Newtonsoft date converter fixed to the yyyy-MM-dd format, with no time part.
 */
using Newtonsoft.Json.Converters;

namespace GalraRo.Comum.JsonConverters
{
    public class OnlyDateConverter : IsoDateTimeConverter
    {
        public OnlyDateConverter()
        {
            base.DateTimeFormat = "yyyy-MM-dd";
        }
    }
}
