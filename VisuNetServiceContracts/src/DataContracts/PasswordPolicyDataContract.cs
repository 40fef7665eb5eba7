using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace VisuNetServiceContracts.DataContracts
{
   /// <summary>
   /// Windows password policy of the shell (service version 3.5 and later). The Control Center
   /// reads none of its settings; it stores, copies and sends the policy whole, and ExtensionData
   /// keeps the settings the device sent.
   /// </summary>
   [DataContract]
   public class PasswordPolicyDataContract : IExtensibleDataObject
   {
      [XmlIgnore]
      public ExtensionDataObject ExtensionData { get; set; }
   }
}
