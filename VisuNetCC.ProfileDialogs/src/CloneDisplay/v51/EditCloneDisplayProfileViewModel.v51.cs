/*
 * Edits a clone-display profile as a view model over the profile's XML document. The base class
 * loads and saves the plain XmlSetting properties, while the overrides below move the nested
 * STClientSettings object in and out of the document as one serialized element. The secure-tunnel
 * properties read and write that object's fields directly. Toggling SecureTunnelEnable swaps the
 * server address and port between a direct and a tunnelled setup. The password reaches the UI only
 * as a placeholder, and the stored encrypted value changes only when the user types something
 * different.
 */
namespace VisuNetCC.ProfileDialogs.CloneDisplay.v51
{
  using DevExpress.Mvvm;
  using DevExpress.Mvvm.Native;
  using System;
  using System.Linq;
  using System.Text;
  using VisuNetCC.Infrastructure;
  using VisuNetCC.ProfileDialogs.CloneDisplay.v51.DataType;
  using VisuNetCC.ProfileDialogs.CloneDisplay.v51.Enum;
  using VisuNetCC.ProfileDialogs.Common;
  using VisuNetCC.Resources;
  using VisuNetCC.Views.RMDevices.DataTypes;
  using static VisuNetCC.Views.RMDevices.DataTypes.ProfileType;
  using VisuNetCC.Db;
  using System.Reflection;
  using System.Xml.Linq;
  using System.Xml.Serialization;
  using DevExpress.Mvvm.POCO;
  using System.IO;
  using Microsoft.EntityFrameworkCore;
  using VisuNetCC4.Shared;

  public class EditCloneDisplayProfileViewModel51 : EditProfileBaseViewModel, IProfilePasswordChangeable
  {
    /// <summary>
    /// Null until UserPasswordInUi is first read, then caches either an empty string or the
    /// placeholder so the getter decides only once.
    /// </summary>
    private string? userPasswordInUi;

    /// <summary>
    /// While the tunnel is on, RemoteServer holds "localhost", so the user sees and edits the real
    /// target in SecureTunnelRemoteServer instead. The setter writes to whichever of the two is in
    /// effect.
    /// </summary>
    public virtual string RemoteServerForView
    {
      get
      {
        if (this.SecureTunnelEnable)
        {
          return SecureTunnelRemoteServer;
        }
        else
        {
          return RemoteServer;
        }
      }
      set
      {
        if (this.SecureTunnelEnable)
        {
          SecureTunnelRemoteServer = value;
        }
        else
        {
          RemoteServer = value;
        }
        // The two underlying setters report changes under their own names, so bindings on this
        // computed property are refreshed here explicitly.
        RaisePropertyChanged(nameof(RemoteServerForView));
      }
    }

    [XmlSetting]
    public virtual string RemoteServer { get; set; }
    [XmlSetting]
    public virtual Boolean UseDefaultPassword { get; set; }
    [XmlSetting(XmlSettingsOptions.Encrypted)]
    public virtual string UserPassword { get; set; }

    /// <summary>
    /// The real password never goes to the UI; the getter returns the placeholder when one is
    /// stored and empty otherwise. The setter ignores null and the placeholder itself, so a binding
    /// that writes the placeholder back leaves the password alone. For example, with "abc" stored
    /// the field shows the placeholder, leaving it untouched keeps "abc", and typing "xyz" stores
    /// "xyz".
    /// </summary>
    public virtual string UserPasswordInUi
    {
      get => 
        this.userPasswordInUi ??= (string.IsNullOrEmpty(this.UserPassword) ? string.Empty : PasswordPlaceholder);
      set
      {
        if ((value != null) && (value != PasswordPlaceholder))
        {
          this.UserPassword = value;
          base.SetProperty<string>(ref this.userPasswordInUi, value, nameof (UserPasswordInUi));
        }
      }
    }

    [XmlSetting]
    public virtual STClientSettings STClientSettings { get; set; }

    /// <summary>
    /// Turning the tunnel on moves the real server into SecureTunnelRemoteServer, points
    /// RemoteServer at localhost, takes the tunnel's remote port and forces auto-reconnect. Turning
    /// it off restores the server, sets port 5900 and resets the tunnel target to localhost.
    /// STClientSettings must already be assigned before this is used.
    /// </summary>
    public Boolean SecureTunnelEnable
    {
      get => STClientSettings.SecureTunnelEnable;
      set
      {
        if (value)
        {
          // The copy has to come before RemoteServer is overwritten, or the real address would be
          // lost.
          SecureTunnelRemoteServer = RemoteServer;
          RemoteServer = "localhost";
          RemotePort = SecureTunnelRemotePort;
          EnableAutoReconnect = true;
        }
        else
        {
          RemoteServer = SecureTunnelRemoteServer;
          RemotePort = 5900;
          SecureTunnelRemoteServer = "localhost";
        }
        // The flag is written by ref into the STClientSettings field, so it is persisted with that
        // object rather than as a separate setting.
        SetProperty(ref STClientSettings.SecureTunnelEnable, value, nameof(SecureTunnelEnable));
        // EnableAutoReconnect may have been assigned above, and RemoteServerForView now resolves
        // to the other backing property, so bindings on both are refreshed.
        RaisePropertiesChanged(nameof(RemoteServerForView), nameof(EnableAutoReconnect));
      }
    }

    /// <summary>
    /// These tunnel properties pass through to STClientSettings fields. They are saved only as part
    /// of that object's XML block, not as their own XmlSetting entries.
    /// </summary>
    public String SecureTunnelRemoteServer
    {
      get => STClientSettings.SecureTunnelRemoteServer;
      set => SetProperty(ref STClientSettings.SecureTunnelRemoteServer, value, nameof(SecureTunnelRemoteServer));
    }

    public Int32 SecureTunnelRemotePort
    {
      get => STClientSettings.SecureTunnelRemotePort;
      set => SetProperty(ref STClientSettings.SecureTunnelRemotePort, value, nameof(SecureTunnelRemotePort));
    }
    public Int32 SecureTunnelLocalPort
    {
      get => STClientSettings.SecureTunnelLocalPort;
      set => SetProperty(ref STClientSettings.SecureTunnelLocalPort, value, nameof(SecureTunnelLocalPort));
    }
    public Int32 SecureTunnelLocalPortRange
    {
      get => STClientSettings.SecureTunnelLocalPortRange;
      set => SetProperty(ref STClientSettings.SecureTunnelLocalPortRange, value, nameof(SecureTunnelLocalPortRange));
    }
    public Boolean SecureTunnelCertificateAllowDefault
    {
      get => STClientSettings.SecureTunnelCertificateAllowDefault;
      set => SetProperty(ref STClientSettings.SecureTunnelCertificateAllowDefault, value, nameof(SecureTunnelCertificateAllowDefault));
    }
    public Boolean SecureTunnelCertificateIgnoreNameMismatch
    {
      get => STClientSettings.SecureTunnelCertificateIgnoreNameMismatch;
      set => SetProperty(ref STClientSettings.SecureTunnelCertificateIgnoreNameMismatch, value, nameof(SecureTunnelCertificateIgnoreNameMismatch));
    }
    public Boolean SecureTunnelCertificateIgnoreChainError
    {
      get => STClientSettings.SecureTunnelCertificateIgnoreChainError;
      set => SetProperty(ref STClientSettings.SecureTunnelCertificateIgnoreChainError, value, nameof(SecureTunnelCertificateIgnoreChainError));
    }

    [XmlSetting]
    public virtual bool DisplayConnectionBar { get; set; }
    [XmlSetting]
    public virtual bool BlockClose { get; set; }
    [XmlSetting]
    public virtual bool EnableMultiMonitor { get; set; }
    [XmlSetting]
    public virtual bool ViewOnly { get; set; }
    [XmlSetting]
    public virtual bool EnableAutoReconnect { get; set; }
    [XmlSetting]
    public virtual bool UseRMShell3CompatabilityMode { get; set; }
    [XmlSetting]
    public virtual VncScreenStretchModeEnum StretchMode { get; set; }
    [XmlSetting]
    public virtual VncCursorModeEnum MouseCursorMode { get; set; }
    [XmlSetting]
    public virtual VncCursorTrackingModeEnum LocalCursor { get; set; }
    [XmlSetting(XmlSettingsOptions.Optional, "")]
    public virtual string DisplayScreenDeviceName { get; set; }
    [XmlSetting]
    public virtual bool CaptureAltAndWinKey { get; set; }
    [XmlSetting]
    public virtual int RemotePort { get; set; }
    [XmlSetting]
    public virtual bool PasswordRequired { get; set; }
    [XmlSetting]
    public virtual bool CacheEncoding { get; set; }
    [XmlSetting]
    public virtual VncColorDepthEnum ColorDepth { get; set; }
    [XmlSetting]
    public virtual bool CopyRect { get; set; }
    [XmlSetting]
    public virtual bool CustomCompression { get; set; }
    [XmlSetting]
    public virtual int CustomCompressionLevel { get; set; }
    [XmlSetting]
    public virtual bool DisableClipboard { get; set; }
    [XmlSetting]
    public virtual bool EnableHotKeyCtrlAltDel { get; set; }
    [XmlSetting]
    public virtual VncEncodingEnum Encoding { get; set; }
    [XmlSetting]
    public virtual VncEncryptionPluginTypeEnum EncryptionPlugin { get; set; }
    [XmlSetting]
    public virtual long HotKeyCtrlAltDel { get; set; }
    [XmlSetting]
    public virtual bool JPEGCompression { get; set; }
    [XmlSetting]
    public virtual int JPEGCompressionLevel { get; set; }
    [XmlSetting]
    public virtual string MsDomain { get; set; }
    [XmlSetting]
    public virtual string MsPassword { get; set; }
    [XmlSetting]
    public virtual string MsUser { get; set; }
    [XmlSetting]
    public virtual string ProxyIP { get; set; }
    [XmlSetting]
    public virtual string ProxyPassword { get; set; }
    [XmlSetting]
    public virtual string ProxyPort { get; set; }
    [XmlSetting]
    public virtual VncConnectionProxyTypeEnum ProxyType { get; set; }
    [XmlSetting]
    public virtual string ProxyUser { get; set; }
    [XmlSetting]
    public virtual bool RequestSharedSession { get; set; }
    [XmlSetting]
    public virtual bool RemoteInputEnabled { get; set; }
    [XmlSetting]
    public virtual VncScreenStretchRenderingQualityEnum ScreenStretchRenderingQuality { get; set; }
    [XmlSetting]
    public virtual bool WindowsNTLM { get; set; }
    [XmlSetting]
    public virtual bool LifenessCheckEnabled { get; set; }
    [XmlSetting]
    public virtual bool ShowMessageBoxes { get; set; }

    /// <summary>
    /// Handles the STClientSettings-typed property by itself and hands every other property to the
    /// base loader. The value is read from the child element named after the property.
    /// </summary>
    protected override void AutoLoadProperty(PropertyInfo prop)
    {
      if (prop.PropertyType == typeof(STClientSettings))
      {
        var XmlSetting = GetXmlSettingsAttribute(prop);
        var info = prop.Name;
        var element = Doc.Element(info);
        var settings = new STClientSettings();
        if (element == null)
        {
          // Older profiles will not have element.
          settings.SecureTunnelEnable = false;
        }
        else
        {
          // The root name is overridden to the property name because that is the element found
          // above. Without the override, the serializer would expect its own default root name for
          // the type.
          var root = new XmlRootAttribute() { ElementName = info };
          var serializer = new XmlSerializer(typeof(STClientSettings), root);
          settings = (STClientSettings)serializer.Deserialize(element.CreateReader());
        }
        // When the element is absent and the setting is not required, the property is left as it
        // was and is not recorded as loaded.
        if (XmlSetting.IsRequired || element != null)
        {
          prop.SetValue(this, settings);
          _propertiesLoaded.Add(prop.Name);
        }
      }
      else
      {
        base.AutoLoadProperty(prop);
      }
    }

    /// <summary>
    /// Makes sure an element named after the property exists, serializes the current settings to
    /// text, parses that text into a fresh element and swaps it in. The element is added to Doc
    /// first because ReplaceWith needs the node to have a parent.
    /// </summary>
    protected override void AutoSaveProperty(PropertyInfo prop)
    {
      if (prop.PropertyType == typeof(STClientSettings))
      {
        var element = Doc.Element(prop.Name);
        if (element == null)
        {
          element = new XElement(prop.Name);
          Doc.Add(element);
        }
        XElement? newNode = null;
        using (var stream = new MemoryStream())
        {
          using (TextWriter writer = new StreamWriter(stream))
          {
            // No root override is used here, so the element gets the serializer's default name for
            // the type. Loading finds it by property name, and the two match while both are
            // STClientSettings.
            var serializer = new XmlSerializer(typeof(STClientSettings));
            serializer.Serialize(writer, STClientSettings);
            string xmlString = System.Text.Encoding.ASCII.GetString(stream.ToArray());
            newNode = XElement.Parse(xmlString);
          }
        }
        if (newNode != null)
        {
          element.ReplaceWith(newNode);
        }
        // Recorded as saved even when no new node was produced.
        _propertiesSaved.Add(prop.Name);
      }
      else
      {
        base.AutoSaveProperty(prop);
      }
    }

    /// <summary>
    /// Load fills the properties from the profile before MarkClean is called, so the freshly loaded
    /// values are what count as unchanged.
    /// </summary>
    public EditCloneDisplayProfileViewModel51(ProfileItem profile, Int32 deviceId) : base(profile, deviceId)
    {
      this.Load();
      MarkClean();
    }
  }
}
