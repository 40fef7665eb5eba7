/*
 * Bundles a shell device's identity, versions, settings groups, network adapters, profiles,
 * displays, licenses, apps and theme into one data contract. Each settings group is its own nested
 * contract. Any reference member can arrive null when a sender leaves it out, since
 * deserialization leaves absent members at their defaults. Members marked Obsolete keep their
 * DataMember attribute, so they are still read and written.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace VisuNetServiceContracts
{
   [DataContract]
   public class RMShellInformation : IExtensibleDataObject
   {
      [DataMember]
      public string ComputerName { get; set; }

      [DataMember]
      public string ComputerDescription { get; set; }

      [DataMember]
      public string SerialNumber { get; set; }

      [DataMember]
      public string ShellVersion { get; set; }

      [DataMember]
      public string ImageVersion { get; set; }

      [DataMember]
      public int CurrentUser { get; set; }

      /// <summary>
      /// Obsolete only raises a warning where C# code uses the member. The DataMember attribute
      /// keeps these on the wire.
      /// </summary>
      [DataMember, Obsolete]
      public string[] AvailableLanguages { get; set; }

      [DataMember, Obsolete]
      public string CurrentLanguage { get; set; }

      /// <summary>
      /// The nested settings contracts, such as SecuritySettingsDataContract and
      /// SecureTunnelServerDataContract, carry their own ExtensionData, so unknown members inside
      /// them are preserved at that level too.
      /// </summary>
      [DataMember]
      public GlobalSettingsDataContract GlobalSettings { get; set; }

      [DataMember]
      public ProxySettingsDataContract ProxySettings { get; set; }

      [DataMember]
      public MouseSettingsDataContracts MouseSettings { get; set; }

      [DataMember]
      public KeyboardSettingsDataContract KeyboardSettings { get; set; }

      [DataMember]
      public VisunetCCSettingsDataContract VisunetCCSettings { get; set; }

      [DataMember]
      public NetworkAdapterInformation[] NetworkAdapterInfo { get; set; }

      [DataMember]
      public ProfileInformation[] ProfilesInfo { get; set; }

      [DataMember]
      public bool DesktopSharingEnabled { get; set; }

      [DataMember]
      public int DesktopSharingScreen { get; set; }

      /// <summary>
      /// Declared as a List and not an array. DataContractSerializer gives both the same collection
      /// shape for the same item type, so a peer can declare either.
      /// </summary>
      [DataMember]
      public List<Display> AvailableDisplays { get; set; }

      [DataMember]
      public string[] LicenseKeys { get; set; }

      [DataMember]
      public SecuritySettingsDataContract SecuritySettings { get; set; }

      [Obsolete("Obsolete in  with Protocol Revision 1.2"), DataMember]
      public String PrimaryDnsSuffix { get; set; }

      /// <summary>
      /// Still a DataMember despite Obsolete. AvailableProfileTypes2 below is a separate member
      /// with a different element type, so both can be sent side by side.
      /// </summary>
      [DataMember, Obsolete("Obsolete in  with Protocol Revision 1.2")]
      public List<KeyValuePair<ProfileInformation, LicenseInfoEnum>> AvailableProfileTypes { get; set; }

      [DataMember]
      public List<ProfileTypeInformation> AvailableProfileTypes2 { get; set; }

      [DataMember]
      public List<AutoConnectInformation> AutoConnectionInformation { get; set; }

      [DataMember]
      public List<AppInformation> AppsInformation { get; set; }

      [DataMember]
      public List<AppTemplate> AvailableAppTypes { get; set; }

      [DataMember]
      public DialogFilterInformation DialogFilterInformation { get; set; }

      [DataMember]
      public SecureTunnelServerDataContract SecureTunnelServerInformation { get; set; }

      [DataMember]
      public String DesktopSharingPassword { get; set; }

      [DataMember]
      public String ImageDescription { get; set; }

      /// <summary>
      /// Themes of the Shell when configured to have at least one (configured in setup.ini up until Shell 6.0 / Protocol Revision 3.0)
      /// </summary>
      [DataMember]
      public ThemeDataContract Theme { get; set; }


      /// <summary>
      /// RM Shell product version (Fusion) as seen by the Control Center
      /// </summary>
      [DataMember]
      public String ShellProductVersion { get; set; }


      /// <summary>
      /// Backend version of the Studio2 RM Shell as seen by the Control Center
      /// </summary>
      [DataMember]
      public String ShellBackendVersion { get; set; }


      /// <summary>
      /// Product version of the Backend of the Studio2 RM Shell as seen by the Control Center
      /// </summary>
      [DataMember]
      public String ShellBackendProductVersion { get; set; }

      #region IExtensibleDataObject Members

      /// <summary>
      /// Unknown top-level members from a peer are kept here and written back on re-serialization.
      /// The nested contracts keep their own.
      /// </summary>
      [XmlIgnore]
      public ExtensionDataObject ExtensionData { get; set; }

      #endregion
   }
}
