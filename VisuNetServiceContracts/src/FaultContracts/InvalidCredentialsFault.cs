/*
 * Fault detail for rejected credentials, carrying a message and a return code.
 * CreateFaultException wraps a new detail in a typed FaultException for a service to throw. The
 * code is stored as an int that is named ErrorCode on the wire.
 */
using System.Runtime.Serialization;
using System.ServiceModel;

namespace VisuNetServiceContracts.FaultContracts
{
   [DataContract(
      Name = "InvalidCredentialsFault", 
      Namespace = "http://schemas.datacontract.org/2004/07/VisuNetServiceContracts.FaultContracts")]
   public class InvalidCredentialsFault : IExtensibleDataObject
   {
      public static FaultException<InvalidCredentialsFault> CreateFaultException(InvalidCredentialsFaultReturnCode returnCode, string message)
      {
         // The message fills both the detail's Message and the fault reason, so a client reading
         // either one sees the same text.
         return new FaultException<InvalidCredentialsFault>(
            new InvalidCredentialsFault() {Message = message, ErrorCode = returnCode},
            message);
      }

      [DataMember]
      public string Message { get; set; }

      [DataMember(Name = "ErrorCode")]
      public int ErrorCodeValue { get; set; }

      [IgnoreDataMember]
      public InvalidCredentialsFaultReturnCode ErrorCode
      {
         // Unchecked cast: an unknown int from the wire passes through as an undefined enum value.
         get { return (InvalidCredentialsFaultReturnCode)this.ErrorCodeValue; }
         set { this.ErrorCodeValue = (int)value; }
      }

      public ExtensionDataObject ExtensionData { get; set; }
   }
}
