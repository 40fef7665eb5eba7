/*
 * Describes one streamed file upload: the name, user, password hash, target path value and append
 * flag travel as message headers, and the file bytes form the body.
 */
using System.IO;
using System.ServiceModel;

namespace VisuNetServiceContracts
{
    [MessageContract]
    public class FileUploadMessage
    {
        /// <summary>
        /// With MustUnderstand, the receiver faults if it does not process this header; Append
        /// lacks it.
        /// </summary>
        [MessageHeader(MustUnderstand = true)]
        public string Filename { get; set; }

        [MessageHeader(MustUnderstand = true)]
        public string User { get; set; }

        [MessageHeader(MustUnderstand = true)]
        public string PasswordHash { get; set; }

        [MessageHeader(MustUnderstand = true)]
        public int Path { get; set; }

        [MessageHeader]
        public bool Append { get; set; }

        /// <summary>
        /// WCF streaming needs the Stream to be the only body member, which is why every other
        /// value is a header.
        /// </summary>
        [MessageBodyMember(Order = 1)]
        public Stream DataStream { get; set; }
    }
}
