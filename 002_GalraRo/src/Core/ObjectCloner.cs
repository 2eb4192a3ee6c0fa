namespace GalraRo.Core
{
    public static class ObjectCloner
    {
        /// <summary>
        /// Deep copy of a [Serializable] object by a binary serialization round trip.
        /// </summary>
        public static T Clone<T>(T obj) => obj == null ? default(T) : obj.ToByteArray().FromByteArrayToObject<T>();
    }
}
