/*
 * Settings for a secure tunnel service: an on/off switch, remote and local ports, and which
 * certificate to use. The certificate is either the default one (UseDefaultCertificate) or one
 * picked by store name, store location and thumbprint, with CertificateList carrying the
 * candidates. Store name and location are raw ints here, with no enum wrapper.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using VisuNetServiceContracts.DataTypes;

namespace VisuNetServiceContracts
{
   [DataContract]
   public class SecureTunnelServerDataContract : ICloneable, IExtensibleDataObject
   {
      [DataMember]
      public Boolean SecureTunnelServiceEnabled { get; set; }

      [DataMember]
      public Int32 RemotePort { get; set; }

      [DataMember]
      public Int32 LocalPort { get; set; }

      [DataMember, Obsolete("Obsolete in Protocol Revision 3.0 - see UseDefaultCertificate")]
      public String CertificatePath { get; set; }

      [DataMember]
      public Int32 CertificateStoreName { get; set; }

      [DataMember]
      public Int32 CertificateStoreLocation { get; set; }

      [DataMember]
      public String CertificateThumbprint { get; set; }

      /// <summary>
      /// The initializer sets true only for newly built instances. Deserialization skips it, so a
      /// payload without this member leaves it false.
      /// </summary>
      [DataMember]
      [DefaultValue(true)]
      public bool UseDefaultCertificate { get; set; } = true;

      [DataMember, Obsolete("Obsolete in Protocol Revision 3.0 - see UseDefaultCertificate")]
      public String DefaultCertificatePath { get; set; }

      [DataMember]
      public List<CertificateListItem> CertificateList { get; set; }

      #region ICloneable Members

      /// <summary>
      /// Shallow copy: the clone shares the same CertificateList instance, so adding to the list
      /// through one object changes the other.
      /// </summary>
      public object Clone() { return this.MemberwiseClone(); }

      #endregion

      #region IExtensibleDataObject Members

      [XmlIgnore]
      public ExtensionDataObject ExtensionData { get; set; }

      #endregion
   }
}
