/*
 * Holds the settings of a remote-desktop profile whose XmlSetting properties the base class loads
 * and saves, and masks the stored password behind a placeholder in the UI. A PropertyChanged
 * handler watches NetworkConnectionType and rewrites six performance flags from a fixed preset.
 * Because the handler is attached before Load, the order in which the base loader assigns
 * properties decides whether saved flag values or the preset win.
 */
using System;
using DevExpress.Mvvm.Native;
using VisuNetCC.ProfileDialogs.Common;
using VisuNetCC.ProfileDialogs.DRDC.v12.Enum;
using VisuNetCC.Resources.RMShell5.DRDC;
using VisuNetCC.Views.RMDevices.DataTypes;
using VisuNetCC4.Shared;
using static VisuNetCC.Views.RMDevices.DataTypes.ProfileType;
using Environment = System.Environment;
using VisuNetCC.Db;

namespace VisuNetCC.ProfileDialogs.DRDC.v12
{
  /// <summary>
  /// View model for version 12 of the remote-desktop profile. It adds performance presets,
  /// redirection and authentication settings.
  /// </summary>
  public class EditDrdcProfileViewModel12 : EditProfileBaseViewModel, IProfilePasswordChangeable
  {
    /// <summary>
    /// Stays null until UserPasswordInUi is first read, and then holds the placeholder, an empty
    /// string or text the user typed.
    /// </summary>
    private string? userPasswordInUi;

    [XmlSetting]
    public virtual String RemoteServer { get; set; }
    /// <summary>
    /// Accepted as any int, since this class checks no range.
    /// </summary>
    [XmlSetting]
    public virtual int RemotePort { get; set; }
    [XmlSetting]
    public virtual string UserName { get; set; }

    [XmlSetting(XmlSettingsOptions.Encrypted)]
    public virtual string UserPassword { get; set; }

    /// <summary>
    /// Same password masking as the other profiles: the placeholder means "keep the stored
    /// password".
    /// </summary>
    public virtual string UserPasswordInUi
    {
      // Because of ??=, the mask is computed on the first read only. A later change to
      // UserPassword that bypasses the setter does not update what the UI shows.
      get =>
        userPasswordInUi ??=
          string.IsNullOrEmpty(UserPassword) ? string.Empty : PasswordPlaceholder;
      set
      {
        // An empty string passes this check, so clearing the field really sets UserPassword to
        // empty rather than keeping the old password.
        if (value != null && value != PasswordPlaceholder)
        {
          this.UserPassword = value;
          // Runs after UserPassword is assigned, so a listener reacting to this notification
          // already sees the new stored password.
          this.SetProperty(ref userPasswordInUi, value, nameof(UserPasswordInUi));
        }
      }
    }

    /// <summary>
    /// Has no XmlSetting attribute, so this flag is only derived in the UI and is never persisted.
    /// </summary>
    public virtual bool EnablePerformanceFlags { get; set; }

    /// <summary>
    /// Each preset writes the six flags below, which are persisted one by one. A user edit made
    /// after choosing a connection type is therefore what gets saved, until the type is changed
    /// again.
    /// </summary>
    [XmlSetting]
    public virtual DrdcNetworkConnectionTypeEnum NetworkConnectionType { get; set; }

    [XmlSetting]
    public virtual bool DesktopBackgroundEnabled { get; set; }

    [XmlSetting]
    public virtual bool FontSmoothingEnabled { get; set; }

    [XmlSetting]
    public virtual bool DesktopCompositionEnabled { get; set; }

    [XmlSetting]
    public virtual bool ShowWindowContentsWhileDraggingEnabled { get; set; }

    [XmlSetting]
    public virtual bool MenuAndWindowAnimationEnabled { get; set; }

    [XmlSetting]
    public virtual bool VisualStylesEnabled { get; set; }

    [XmlSetting]
    public virtual bool EnableCompression { get; set; }

    [XmlSetting]
    public virtual bool LifenessCheckEnabled { get; set; }

    [XmlSetting]
    public virtual bool EnableAutoReconnect { get; set; }

    [XmlSetting]
    public virtual int MaxReconnectAttempts { get; set; }

    [XmlSetting]
    public virtual bool ConnectToAdministerServer { get; set; }

    [XmlSetting]
    public virtual bool BlockClose { get; set; }

    /// <summary>
    /// Optional with an explicit empty-string argument, unlike Fullscreen, which is optional
    /// without one.
    /// </summary>
    [XmlSetting(XmlSettingsOptions.Optional, "")]
    public virtual string DisplayScreenDeviceName { get; set; }

    [XmlSetting]
    public virtual DrdcColorDepthEnum ColorDepth { get; set; }

    [XmlSetting]
    public virtual bool EnableSmartSizing { get; set; }

    [XmlSetting]
    public virtual bool DisplayConnectionBar { get; set; }

    [XmlSetting]
    public virtual bool EnableMultiMonitor { get; set; }

    [XmlSetting]
    public virtual DrdcApplyWindowsKeyCombinationsEnum ApplyWindowsKeyCombinations { get; set; }

    [XmlSetting]
    public virtual DrdcAudioModeEnum AudioMode { get; set; }

    [XmlSetting]
    public virtual bool RedirectPrinters { get; set; }

    [XmlSetting]
    public virtual bool RedirectClipboard { get; set; }

    [XmlSetting]
    public virtual bool RedirectSmartCards { get; set; }

    [XmlSetting]
    public virtual bool RedirectPorts { get; set; }

    [XmlSetting]
    public virtual bool RedirectPnpDevices { get; set; }

    [XmlSetting]
    public virtual bool RedirectDrives { get; set; }

    [XmlSetting]
    public virtual DrdcAuthenticationLevelEnum AuthenticationLevel { get; set; }

    [XmlSetting]
    public virtual bool EnableCredSspSupport { get; set; }

    [XmlSetting(XmlSettingsOptions.Optional)]
    public virtual bool Fullscreen { get; set; }

    [XmlSetting]
    public virtual int DesktopWidth { get; set; }

    [XmlSetting]
    public virtual int DesktopHeight { get; set; }

    public EditDrdcProfileViewModel12(ProfileItem profile, Int32 deviceId) : base(profile, deviceId)
    {
      // The handler is attached before Load, so when a NetworkConnectionType is loaded it can
      // trigger the preset and overwrite the individual saved performance flags.
      ConfigurePropertyChanged();

      this.Load();
    }

    private void ConfigurePropertyChanged()
    {
      // The lambda ignores the sender and filters by property name. The flags that the preset sets
      // carry other names, so applying a preset never calls the preset again.
      this.PropertyChanged += (s, e) =>
      {
        if (e.PropertyName == nameof(NetworkConnectionType))
        {
          UpdateNetworkConnectionTypeInformation();
        }
      };
    }

    /// <summary>
    /// Applies a fixed performance preset for each connection type; values not listed here leave
    /// the flags untouched.
    /// </summary>
    private void UpdateNetworkConnectionTypeInformation()
    {
      switch (NetworkConnectionType)
      {
        // Listing default first does not change matching; it still applies only to values without
        // a case label. Return exits before any flag or EnablePerformanceFlags is touched.
        default:
          return;
        case DrdcNetworkConnectionTypeEnum.Modem:
          DesktopBackgroundEnabled = false;
          FontSmoothingEnabled = false;
          DesktopCompositionEnabled = false;
          ShowWindowContentsWhileDraggingEnabled = false;
          MenuAndWindowAnimationEnabled = false;
          VisualStylesEnabled = false;
          // Modem is the most restrictive preset: every visual feature is off.
          EnablePerformanceFlags = true;
          break;
        // Matches Modem except that VisualStylesEnabled stays on, so only one visual feature
        // survives.
        case DrdcNetworkConnectionTypeEnum.LowSpeedBroadband:
          DesktopBackgroundEnabled = false;
          FontSmoothingEnabled = false;
          DesktopCompositionEnabled = false;
          ShowWindowContentsWhileDraggingEnabled = false;
          MenuAndWindowAnimationEnabled = false;
          VisualStylesEnabled = true;
          EnablePerformanceFlags = true;
          break;
        // For example, choosing Satellite sets DesktopCompositionEnabled and VisualStylesEnabled
        // to true, the other four flags to false, and EnablePerformanceFlags to true.
        case DrdcNetworkConnectionTypeEnum.Satellite:
        // Satellite and high-speed broadband share a preset; it keeps only desktop composition and
        // visual styles.
        case DrdcNetworkConnectionTypeEnum.HighSpeedBroadband:
          DesktopBackgroundEnabled = false;
          FontSmoothingEnabled = false;
          DesktopCompositionEnabled = true;
          ShowWindowContentsWhileDraggingEnabled = false;
          MenuAndWindowAnimationEnabled = false;
          VisualStylesEnabled = true;
          EnablePerformanceFlags = true;
          break;
        // WAN and LAN give the same six flag values as AutoDetect. They differ from it only by
        // leaving EnablePerformanceFlags true.
        case DrdcNetworkConnectionTypeEnum.WAN:
        case DrdcNetworkConnectionTypeEnum.LAN:
          DesktopBackgroundEnabled = true;
          FontSmoothingEnabled = true;
          DesktopCompositionEnabled = true;
          ShowWindowContentsWhileDraggingEnabled = true;
          MenuAndWindowAnimationEnabled = true;
          VisualStylesEnabled = true;
          EnablePerformanceFlags = true;
          break;
        // AutoDetect turns on every feature but clears EnablePerformanceFlags, unlike the other
        // presets.
        case DrdcNetworkConnectionTypeEnum.AutoDetect:
          DesktopBackgroundEnabled = true;
          FontSmoothingEnabled = true;
          DesktopCompositionEnabled = true;
          ShowWindowContentsWhileDraggingEnabled = true;
          MenuAndWindowAnimationEnabled = true;
          VisualStylesEnabled = true;
          EnablePerformanceFlags = false;
          break;
      }
    }
  }
}
