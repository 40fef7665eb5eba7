/*
 * Converts a single ProfileInformation or a List<ProfileInformation> to and from a byte array,
 * using a DataContractSerializer writing XML into a MemoryStream. Each serialize method pairs with
 * the deserialize method of the same class, because each serializer is built for one exact type.
 * The deserialize methods take no this parameter, so they are called through the class name rather
 * than as extension methods.
 */
using System.IO;
using System.Runtime.Serialization;
using System.Collections.Generic;

using VisuNetServiceContracts;

namespace VisuNetCC.Models.Helpers
{
    public static class ProfileInformationExtension
    {
        public static byte[] SerializeToArray(this ProfileInformation source)
        {
            var stream = new MemoryStream();
            var ser = new DataContractSerializer(typeof(ProfileInformation));

            ser.WriteObject(stream, source);

            // ToArray copies the whole written buffer no matter where the stream position ends up.
            return stream.ToArray();
        }

        public static ProfileInformation DeserializeFromArray(byte[] source)
        {
            var stream = new MemoryStream(source);
            var ser = new DataContractSerializer(typeof(ProfileInformation));

            // Only bytes made by the single-profile serializer fit here; bytes from the list
            // variant have a different root element and are rejected by ReadObject.
            return (ProfileInformation)ser.ReadObject(stream);
        }
    }

    public static class ProfileInformationListExtension
    {
        public static byte[] SerializeToArray(this List<ProfileInformation> source)
        {
            var stream = new MemoryStream();
            var ser = new DataContractSerializer(typeof(List<ProfileInformation>));

            ser.WriteObject(stream, source);

            return stream.ToArray();
        }

        public static List<ProfileInformation> DeserializeFromArray(byte[] source)
        {
            var stream = new MemoryStream(source);
            var ser = new DataContractSerializer(typeof(List<ProfileInformation>));

            return (List<ProfileInformation>)ser.ReadObject(stream);
        }
    }
}
