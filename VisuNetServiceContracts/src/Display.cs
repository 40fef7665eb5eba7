/*
 * Names one available display by Index and DisplayName, and RMShellInformation.AvailableDisplays
 * carries a list of these. The contract namespace is set explicitly, so renaming the CLR namespace
 * does not change the wire name.
 */
using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace VisuNetServiceContracts
{
   [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/VisuNetCC4.Shared.DataTypes")]
   public class Display : IExtensibleDataObject
   {
      [DataMember]
      public Int32 Index { get; set; }

      [DataMember]
      public String DisplayName { get; set; }

      #region IExtensibleDataObject Members

      [XmlIgnore]
      public ExtensionDataObject ExtensionData { get; set; }

      #endregion
   }
}
