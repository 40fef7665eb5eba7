using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace VisuNetServiceContracts
{
   /// <summary>
   /// Still a data contract, so it can deserialize from older peers. It is unused from version 3.0
   /// onward.
   /// </summary>
   [DataContract, Obsolete("Obsolete since Version 3.0 - was never used.")]
   public class ServiceInformation : IExtensibleDataObject
   {
      [DataMember, Obsolete("Obsolete since Version 3.0 - was never used.")]
      public String Interface { get; set; }

      /// <summary>
      /// This is the path for the restart, which happens after an update.
      /// </summary>
      [DataMember, Obsolete("Obsolete since Version 3.0 - was never used.")]
      public String Path { get; set; }

      #region IExtensibleDataObject Members

      /// <summary>
      /// Provides structure that stores data that was supplied as part of a serialized representation of the object that no longer exists.
      /// </summary>
      [XmlIgnore, Obsolete("Obsolete since Version 3.0 - was never used.")]
      public ExtensionDataObject ExtensionData { get; set; }

      #endregion
   }
}
