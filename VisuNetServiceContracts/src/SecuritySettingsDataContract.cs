/*
 * Security options for a device: firewall and USB drive switches, password material, factory reset
 * salt and password, auto-logout flags with idle minutes, and an optional password policy.
 * Serializable makes the type usable with formatters that rely on SerializableAttribute, alongside
 * the data contract serializer. Members marked Obsolete keep DataMember, so they still travel on
 * the wire.
 */
using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace VisuNetServiceContracts
{
   [DataContract, Serializable]
   public class SecuritySettingsDataContract : IExtensibleDataObject
   {
      [DataMember]
      public Boolean IsFirewallEnabled { get; set; }

      [DataMember]
      public Boolean AreUsbDrivesEnabled { get; set; }

      [Obsolete("Obsolete since Shell 6.0 / Protocol Revision 3.0"), DataMember]
      public String AdministratorPassword { get; set; }

      [DataMember, Obsolete]
      public String EngineerPassword { get; set; }

      [DataMember]
      public String FactoryResetSalt { get; set; }

      [DataMember]
      public String FactoryResetPassword { get; set; }

      [DataMember]
      public Boolean IsAutoLogoutAdministratorEnabled { get; set; }

      /// <summary>
      /// Still a DataMember, so a value keeps being sent and read even though the Obsolete message
      /// says the role is gone.
      /// </summary>
      [DataMember, Obsolete("There is no Engineer role since RM Shell 6.0 / Protocol Revision 3.0")]
      public Boolean IsAutoLogoutEngineerEnabled { get; set; }

      /// <summary>
      /// Plain Int32 minutes with no range limit in this type, so 0 or negative values pass through
      /// unchanged.
      /// </summary>
      [DataMember]
      public Int32 AutoLogoutAdministratorIdleMinutes { get; set; }

      [DataMember, Obsolete("There is no Engineer role since RM Shell 6.0 / Protocol Revision 3.0")]
      public Int32 AutoLogoutEngineerIdleMinutes { get; set; }

      /// <summary>
      /// Sent from service version 3.5 on; null for older devices.
      /// </summary>
      [DataMember]
      public DataContracts.PasswordPolicyDataContract PasswordPolicy { get; set; }


      #region IExtensibleDataObject Members

      [XmlIgnore]
      public ExtensionDataObject ExtensionData { get; set; }

      #endregion
   }
}
