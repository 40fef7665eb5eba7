using System.IO;
using System.Runtime.Serialization;

namespace RMShell.FactoryReset.Shared.Extensions
{
    public static class DeepCopyExtensions
    {
        /// <summary>
        /// Copies through a DataContractSerializer round trip, so the copy shares no instance with
        /// the source. Null gives null (default).
        /// </summary>
        public static T GetDeepCopy<T>(this T source)
        {
            if (source == null)
            {
                return default(T);
            }

            var serializer = new DataContractSerializer(typeof(T));
            using (var stream = new MemoryStream())
            {
                serializer.WriteObject(stream, source);
                stream.Position = 0;
                return (T)serializer.ReadObject(stream);
            }
        }
    }
}
