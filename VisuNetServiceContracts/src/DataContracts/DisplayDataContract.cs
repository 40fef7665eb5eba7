/*
 * Carries the main display's width, height and DPI as a data contract. ExtensionData keeps members
 * this type does not know, so a deserialize-then-serialize round trip does not drop them.
 */
using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace VisuNetServiceContracts.DataContracts
{
   [DataContract]
   public class DisplayDataContract: IExtensibleDataObject
   {
      [DataMember]
      public Int32 MainDisplayWidth { get; set; }
      [DataMember]
      public Int32 MainDisplayHeight { get; set; }
      [DataMember]
      public double MainDisplayDPI { get; set; }


      #region IExtensibleDataObject Members

      [XmlIgnore]
      public ExtensionDataObject ExtensionData { get; set; }

      #endregion
   }
}
