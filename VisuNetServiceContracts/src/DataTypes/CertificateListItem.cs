/*
 * Identifies one certificate by store name, store location, thumbprint and friendly name. The two
 * store enums travel as plain ints under the enum names, and the enum-typed properties only cast
 * to and from those ints.
 */
using System.Runtime.Serialization;
using System.Security.Cryptography.X509Certificates;
using System.Xml.Serialization;

namespace VisuNetServiceContracts.DataTypes
{
   [DataContract]
   public class CertificateListItem : IExtensibleDataObject
   {
      [DataMember(Name = "StoreName")]
      public int StoreNameValue { get; set; }

      [IgnoreDataMember]
      public StoreName StoreName
      {
         get
         {
            // Plain cast with no range check: an int outside StoreName, such as 0, yields an
            // undefined enum value rather than an error.
            return (StoreName)this.StoreNameValue;
         }
         set
         {
            this.StoreNameValue = (int)value;
         }
      }

      [DataMember(Name = "StoreLocation")]
      public int StoreLocationValue { get; set; }

      [IgnoreDataMember]
      public StoreLocation StoreLocation
      {
         get
         {
            return (StoreLocation)this.StoreLocationValue;
         }
         set
         {
            this.StoreLocationValue = (int)value;
         }
      }

      [DataMember]
      public string Thumbprint { get; set; }

      [DataMember]
      public string FriendlyName { get; set; }

      [XmlIgnore]
      public ExtensionDataObject ExtensionData { get; set; }
   }
}
