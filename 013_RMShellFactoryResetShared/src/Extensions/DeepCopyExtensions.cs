using System.IO;
using System.Xml.Serialization;

namespace RMShell.FactoryReset.Shared.Extensions
{
    public static class DeepCopyExtensions
    {
        /// <summary>
        /// Copies the object through the XmlSerializer, the form the scripts are stored in, so the
        /// copy shares no instance with the source. Null gives null.
        /// </summary>
        public static T GetDeepCopy<T>(this T source) where T : class
        {
            if (source == null)
            {
                return null;
            }

            var serializer = new XmlSerializer(typeof(T));
            using (var stream = new MemoryStream())
            {
                serializer.Serialize(stream, source);
                stream.Position = 0;
                return (T)serializer.Deserialize(stream);
            }
        }
    }
}
