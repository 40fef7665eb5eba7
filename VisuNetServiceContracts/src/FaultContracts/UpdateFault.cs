/*
 * Fault detail for failed updates: an update error code, held as an int named ErrorCode on the
 * wire, and a message. CreateFaultException builds the typed FaultException to throw.
 */
using System.Runtime.Serialization;
using System.ServiceModel;
using VisuNetServiceContracts.DataTypes;

namespace VisuNetServiceContracts.FaultContracts
{
   [DataContract(
      Name = "UpdateFault",
      Namespace = "http://schemas.datacontract.org/2004/07/VisuNetServiceContracts.FaultContracts")]
    public class UpdateFault: IExtensibleDataObject
    {
       public static FaultException<UpdateFault> CreateFaultException(UpdateErrorEnum updateError, string message)
        {
           // Only the detail is passed, so the message goes into ErrorMessage and is not used as
           // the exception's fault reason text.
           return new FaultException<UpdateFault>(new UpdateFault() { ErrorCode=updateError, ErrorMessage=message});
        }

       [IgnoreDataMember]
       public UpdateErrorEnum ErrorCode
       {
          get { return (UpdateErrorEnum)this.ErrorCodeValue; }
          set { this.ErrorCodeValue = (int)value; }
       }

       [DataMember(Name = "ErrorCode")]
       public int ErrorCodeValue {get;set;}

       [DataMember]
       public string ErrorMessage { get; set; }
     
       public ExtensionDataObject ExtensionData { get; set; }
    }
}
