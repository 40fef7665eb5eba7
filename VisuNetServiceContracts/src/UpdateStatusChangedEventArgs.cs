/*
 * Status message for an update run, usable both as .NET event arguments and as a data contract: a
 * message, an error flag and a close flag, plus ExtensionData.
 */
using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace VisuNetServiceContracts
{
   [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/VisuNetCC4.Shared.DataTypes")]
   public class UpdateStatusChangedEventArgs : EventArgs, IExtensibleDataObject
   {
      [DataMember]
      public string Message { get; set; }

      [DataMember]
      public bool IsError { get; set; }

      [DataMember]
      public bool EnableClose { get; set; }

      [XmlIgnore]
      public ExtensionDataObject ExtensionData { get; set; }
   }
}
