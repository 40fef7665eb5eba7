/*
 * Converts ProfileInformation objects, and lists of them, to and from byte arrays using
 * DataContractSerializer, which writes its XML form. SerializeToArray is an extension method on
 * each source type, while both DeserializeFromArray methods are plain static calls made through
 * their class names. Bytes must be read back with the matching method: a list payload does not
 * deserialize as a single profile, and malformed input makes ReadObject throw.
 */
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;

using VisuNetServiceContracts;

namespace VisuNetCC.Models.Helpers
{
    public static class ProfileInformationExtension
    {
        public static byte[] SerializeToArray(this ProfileInformation source)
        {
            MemoryStream memory = new MemoryStream();
            DataContractSerializer dataContractSerializer = new DataContractSerializer(typeof(ProfileInformation));
            dataContractSerializer.WriteObject(memory, source);

            // ToArray copies the whole buffer regardless of the stream position.
            return memory.ToArray();
        }

        public static ProfileInformation DeserializeFromArray(byte[] source)
        {
            MemoryStream memory = new MemoryStream(source);
            DataContractSerializer dataContractSerializer = new DataContractSerializer(typeof(ProfileInformation));
            return (ProfileInformation)dataContractSerializer.ReadObject(memory);
        }
    }

    public static class ProfileInformationListExtension
    {
        public static byte[] SerializeToArray(this List<ProfileInformation> source)
        {
            MemoryStream memory = new MemoryStream();
            DataContractSerializer dataContractSerializer = new DataContractSerializer(typeof(List<ProfileInformation>));
            dataContractSerializer.WriteObject(memory, source);

            return memory.ToArray();
        }

        public static List<ProfileInformation> DeserializeFromArray(byte[] source)
        {
            MemoryStream memory = new MemoryStream(source);
            DataContractSerializer dataContractSerializer = new DataContractSerializer(typeof(List<ProfileInformation>));
            return (List<ProfileInformation>)dataContractSerializer.ReadObject(memory);
        }
    }
}
