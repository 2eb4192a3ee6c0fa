using GalraRo.Core.Enums;
using Newtonsoft.Json;
using System;

namespace GalraRo.Comum.JsonConverters
{
    /// <summary>
    /// Read-only like SituacaoConferenciaConverter: a null or empty token gives null, any other is
    /// looked up by its stored code in SituacaoVenda.
    /// </summary>
    public class SituacaoVendaConverter : SituacaoConferenciaConverter
    {
        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            var situacao = reader.Value?.ToString();
            return !string.IsNullOrEmpty(situacao) ? EnumHelper.GetItemByValue(typeof(SituacaoVenda), situacao) : null;
        }

        public override bool CanConvert(Type objectType) => typeof(SituacaoVenda).IsAssignableFrom(objectType);
    }
}
