/*
 * Edits a DRDC remote-desktop profile. The base class loads and saves each XmlSetting property,
 * and the constructor loads them at once. The password is shown through a placeholder so the
 * stored encrypted value never reaches the UI.
 */
using System;
using DevExpress.Mvvm.Native;
using VisuNetCC.ProfileDialogs.Common;
using VisuNetCC.Resources.RMShell5.DRDC;
using VisuNetCC.Views.RMDevices.DataTypes;
using VisuNetCC4.Shared;
using static VisuNetCC.Views.RMDevices.DataTypes.ProfileType;
using Environment = System.Environment;
using VisuNetCC.Db;

namespace VisuNetCC.ProfileDialogs.DRDC.v10
{
  public class EditDrdcProfileViewModel10 : EditProfileBaseViewModel, IProfilePasswordChangeable
  {
    private string? userPasswordInUi;

    [XmlSetting]
    public virtual String RemoteServer { get; set; }

    [XmlSetting]
    public virtual string UserName { get; set; }

    [XmlSetting(XmlSettingsOptions.Encrypted)]
    public virtual string UserPassword { get; set; }

    /// <summary>
    /// Shows the placeholder when a password is stored and empty otherwise. Writes of null or of
    /// the placeholder itself are ignored, so only newly typed text replaces UserPassword.
    /// </summary>
    public virtual string UserPasswordInUi
    {
      get =>
        userPasswordInUi ??=
          string.IsNullOrEmpty(UserPassword) ? string.Empty : PasswordPlaceholder;
      set
      {
        if (value != null && value != PasswordPlaceholder)
        {
          this.UserPassword = value;
          this.SetProperty(ref userPasswordInUi, value, nameof(UserPasswordInUi));
        }
      }
    }

    [XmlSetting]
    public virtual bool LifenessCheckEnabled { get; set; }

    [XmlSetting(XmlSettingsOptions.Optional, "")]
    public virtual string DisplayScreenDeviceName { get; set; }

    [XmlSetting]
    public virtual bool EnableSmartSizing { get; set; }

    [XmlSetting]
    public virtual bool EnableAutoReconnect { get; set; }

    [XmlSetting]
    public virtual bool DisplayConnectionBar { get; set; }

    [XmlSetting]
    public virtual bool ConnectionBarPinned { get; set; }

    [XmlSetting]
    public virtual bool EnableMultiMonitor { get; set; }

    [XmlSetting(XmlSettingsOptions.Optional)]
    public virtual bool Fullscreen { get; set; }

    [XmlSetting]
    public virtual int DesktopWidth { get; set; }

    [XmlSetting]
    public virtual int DesktopHeight { get; set; }

    /// <summary>
    /// Load runs in the constructor, so every property already holds the profile's values before
    /// any binding reads it.
    /// </summary>
    public EditDrdcProfileViewModel10(ProfileItem profile, Int32 deviceId) : base(profile, deviceId)
    {
      this.Load();
    }
  }
}
