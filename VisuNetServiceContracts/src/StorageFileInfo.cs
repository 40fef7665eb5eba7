/*
 * Describes a stored file by name, size and date. The type and every member are marked Obsolete,
 * so any remaining use raises a build warning while the contract still serializes.
 */
using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace VisuNetServiceContracts
{
   [DataContract(Namespace = ""), Obsolete("Marked as obsolete with the service version 3.0 - Shell 6.0")]
   public class StorageFileInfo : IExtensibleDataObject
   {
      [DataMember, Obsolete("Marked as obsolete with the service version 3.0 - Shell 6.0")]
      public String Name { get; set; }

      [DataMember, Obsolete("Marked as obsolete with the service version 3.0 - Shell 6.0")]
      public Int64 Size { get; set; }

      /// <summary>
      /// The data contract serializer writes a DateTime together with its Kind, so local and UTC
      /// times stay distinguishable after a round trip.
      /// </summary>
      [DataMember, Obsolete("Marked as obsolete with the service version 3.0 - Shell 6.0")]
      public DateTime Date { get; set; }

      [XmlIgnore, Obsolete("Marked as obsolete with the service version 3.0 - Shell 6.0")]
      public ExtensionDataObject ExtensionData { get; set; }
   }
}
