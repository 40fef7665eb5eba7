/*
 * Progress report for a cleanup run: the current stage, a percentage, a success flag and error
 * text.
 */
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace VisuNetServiceContracts.DataTypes
{
   [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/VisuNetCC4.Shared.DataTypes")]
   public class CleanupStatusReport : IExtensibleDataObject
   {
      [DataMember]
      public CleanupStatusOnlineDataEnum CurrentCleanupStatus { get; set; }

      [DataMember]
      public int Percentage { get; set; }

      /// <summary>
      /// Initializers run only when an object is constructed. DataContractSerializer skips
      /// constructors, so a payload without IsSuccess deserializes as false and one without
      /// ErrorMessage leaves it null.
      /// </summary>
      [DataMember]
      public bool IsSuccess { get; set; } = true;

      [DataMember]
      public string ErrorMessage { get; set; } = string.Empty;

      [XmlIgnore]
      public ExtensionDataObject ExtensionData { get; set; }
   }
}
