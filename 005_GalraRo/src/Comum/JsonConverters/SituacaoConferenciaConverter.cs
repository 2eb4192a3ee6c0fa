/*
 * Read-only Newtonsoft converter for SituacaoConferencia that turns JSON values back into enum
 * members. Because CanWrite is false, writing is left to the serializer's default handling.
 */
using GalraRo.Core.Enums;
using Newtonsoft.Json;
using System;

namespace GalraRo.Comum.JsonConverters
{
    public class SituacaoConferenciaConverter : JsonConverter
    {
        public override bool CanWrite
        {
            get { return false; }
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            throw new NotSupportedException();
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            // Null or empty tokens become null; any other value is passed as text to
            // EnumHelper.GetItemByValue.
            var reserva = reader.Value?.ToString();
            return !string.IsNullOrEmpty(reserva) ? EnumHelper.GetItemByValue(typeof(SituacaoConferencia), reserva) : null;
        }

        public override bool CanConvert(Type objectType)
        {
            return typeof(SituacaoConferencia).IsAssignableFrom(objectType);
        }
    }
}
