/*
 * Names a touch type by Name and a separate ViewName, plus ExtensionData so unknown members
 * survive a round trip.
 */
using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace VisuNetServiceContracts
{
   [DataContract]
   public class TouchTypeInformation : IExtensibleDataObject
   {
      [DataMember]
      public String Name { get; set; }

      [DataMember]
      public String ViewName { get; set; }

      #region IExtensibleDataObject Members

      [XmlIgnore]
      public ExtensionDataObject ExtensionData { get; set; }

      #endregion
   }
}
