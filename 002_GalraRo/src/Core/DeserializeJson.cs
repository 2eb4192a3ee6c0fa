using Newtonsoft.Json;

namespace GalraRo.Core
{
    /// <summary>
    /// JSON text to an object of T (Newtonsoft); null or empty text gives default(T).
    /// </summary>
    public static class DeserializeJson
    {
        public static T _<T>(string json) => string.IsNullOrEmpty(json) ? default(T) : JsonConvert.DeserializeObject<T>(json);

        public static T Deserialize<T>(string json) => _<T>(json);
        public static T From<T>(string json) => _<T>(json);
        public static T To<T>(string json) => _<T>(json);
    }
}
