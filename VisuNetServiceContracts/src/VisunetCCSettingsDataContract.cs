/*
 * Connection settings: timeouts for open/close, TCP send and receive and metadata exchange,
 * allowed clock skew, credential cache expiry, and the certificate to use. Store name and location
 * travel as ints under their enum names. The enum-typed getters fall back to AddressBook and
 * CurrentUser for values the enums do not define.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Security.Cryptography.X509Certificates;
using System.Xml.Serialization;
using VisuNetServiceContracts.DataTypes;

namespace VisuNetServiceContracts
{
   [DataContract]
   public class VisunetCCSettingsDataContract : IExtensibleDataObject
   {
      [DataMember]
      public Int32 OpenCloseTimeout { get; set; }

      [DataMember]
      public Int32 TcpSendTimeout { get; set; }

      [DataMember]
      public Int32 TcpReceiveTimeout { get; set; }

      [DataMember]
      public Int32 MexSendReceiveTimeout { get; set; }

      [DataMember]
      public Int32 MaxClockSkewMinutes { get; set; }

      [DataMember]
      public Int32 CredentialCacheExpiration { get; set; }

      [DataMember]
      public Boolean UseDefaultCertificate { get; set; }

      /// <summary>
      /// The initializer covers only newly built objects. Deserialization skips it, so an absent
      /// member leaves 0, which the getter below maps to AddressBook.
      /// </summary>
      [DataMember(Name = "CertificateStoreName"), DefaultValue((int)StoreName.AddressBook)]
      public int CertificateStoreNameValue { get; set; } = (int)StoreName.AddressBook;

      [IgnoreDataMember]
      public StoreName CertificateStoreName
      {
         get
         {
            // Example: a stored 0 or 99 is not a StoreName value, so the getter returns
            // AddressBook, while a stored 5 returns My.
            return Enum.IsDefined(typeof(StoreName), CertificateStoreNameValue)
               ? (StoreName)CertificateStoreNameValue
               : StoreName.AddressBook;
         }
         set
         {
            // No check on write: an undefined enum value is stored as is, and only the getter
            // replaces it on read.
            CertificateStoreNameValue = (int)value;
         }
      }

      [DataMember(Name = "CertificateStoreLocation"), DefaultValue((int)StoreLocation.CurrentUser)]
      public int CertificateStoreLocationValue { get; set; } = (int)StoreLocation.CurrentUser;

      [IgnoreDataMember]
      public StoreLocation CertificateStoreLocation
      {
         get
         {
            // StoreLocation defines only CurrentUser and LocalMachine, so any other int, including
            // 0 from a missing member, reads as CurrentUser.
            return Enum.IsDefined(typeof(StoreLocation), CertificateStoreLocationValue)
               ? (StoreLocation)CertificateStoreLocationValue
               : StoreLocation.CurrentUser;
         }
         set
         {
            CertificateStoreLocationValue = (int)value;
         }
      }

      [DataMember]
      public String CertificateThumbprint { get; set; }

      [DataMember]
      public List<CertificateListItem> CertificateList { get; set; }

      #region IExtensibleDataObject Members

      [XmlIgnore]
      public ExtensionDataObject ExtensionData { get; set; }

      #endregion
   }
}
