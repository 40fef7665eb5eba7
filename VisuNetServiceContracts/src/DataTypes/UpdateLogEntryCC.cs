/*
 * One numbered text line of an update log, in the same fixed data contract namespace as the other
 * types that declare it.
 */
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace VisuNetServiceContracts.DataTypes
{
   [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/VisuNetCC4.Shared.DataTypes")]
   public class UpdateLogEntryCC : IExtensibleDataObject
   {
      [DataMember]
      public int LineNumber { get; set; }

      [DataMember]
      public string Text { get; set; }

      [XmlIgnore]
      public ExtensionDataObject ExtensionData { get; set; }
   }
}
