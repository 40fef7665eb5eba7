/*
 * Backs a VNC profile editor. The XmlSetting properties carry the profile's settings, while three
 * UI-facing password properties show a placeholder instead of a stored secret and write back only
 * real edits. The VNC/Windows NTLM choice is a single stored flag with an inverse view. Together
 * with PasswordRequired, that flag decides whether the password box shows, and change
 * notifications are chained so bindings on the derived values refresh. The constructor loads
 * values through the base class before hooking its own handler, and the indexer adds a port check
 * on top of the base validation.
 */
namespace VisuNetCC.ProfileDialogs.VNC.v13
{
	using System.ComponentModel.DataAnnotations;
	using DevExpress.Mvvm.DataAnnotations;

	using Properties;
	using Common;
	using VisuNetCC.Views.RMDevices.DataTypes;

	/// <summary>
	/// The metadata class below builds no rules, so this attribute adds no validation or layout
	/// settings.
	/// </summary>
	[MetadataType(typeof(EditVncProfileViewModel13.EditVncProfileViewModelMetaData))]
	public class EditVncProfileViewModel13 : EditProfileBaseViewModel, IProfilePasswordChangeable
	{
		#region RemoteServerTabProperties

		[XmlSetting] public virtual string RemoteServer { get; set; }

		[XmlSetting] public virtual int RemotePort { get; set; }

		[XmlSetting(XmlSettingsOptions.Encrypted)] public virtual string UserPassword { get; set; }

		/// <summary>
		/// Cached text shown for the password. It stays null until the first read, which fills it
		/// from UserPassword.
		/// </summary>
		private string userPasswordInUi;

		/// <summary>
		/// On first read, an empty or null stored password shows as empty and any other value shows
		/// as PasswordPlaceholder, so the secret itself never reaches the UI. The cache is filled
		/// once, so a later change to UserPassword made elsewhere doesn't alter what is shown.
		/// </summary>
		public virtual string UserPasswordInUi
		{
			get
			{
				if (this.userPasswordInUi == null)
				{
					this.userPasswordInUi = string.IsNullOrEmpty(this.UserPassword)
						? string.Empty
						: PasswordPlaceholder;
				}

				return this.userPasswordInUi;
			}

			// Null and the placeholder are ignored, so leaving the placeholder untouched keeps the
			// stored password and raises no notification. Any other value, including an empty
			// string, overwrites UserPassword. For example, stored "abc" shows the placeholder,
			// and typing "xyz" stores "xyz".
			set
			{
				if (value != null && value != PasswordPlaceholder)
				{
					this.UserPassword = value;
					SetProperty(ref this.userPasswordInUi, value);
				}
			}
		}

		/// <summary>
		/// Has no storage of its own and is always the inverse of WindowsNTLM. Setting it goes
		/// through that setter, which raises the notifications for both.
		/// </summary>
		public virtual bool VNC
		{
			get => !this.WindowsNTLM;
			set => this.WindowsNTLM = !value;
		}

		private bool _windowsNtlm;
		[XmlSetting]
		public virtual bool WindowsNTLM
		{
			get => this._windowsNtlm;
			// The early return stops repeated notifications when the value is unchanged. VNC and
			// ShowPasswordTextEdit are raised by hand because both are computed from this flag.
			set
			{
				if (value == this._windowsNtlm)
				{
					return;
				}
				this.SetProperty(ref this._windowsNtlm, value);
				this.RaisePropertyChanged("VNC");
				this.RaisePropertyChanged("ShowPasswordTextEdit");
			}
		}

		[XmlSetting] public virtual bool PasswordRequired { get; set; }

		#endregion

		#region NTLMCredentialsTabProperties

		[XmlSetting] public virtual string MsDomain { get; set; }

		[XmlSetting] public virtual string MsUser { get; set; }

		[XmlSetting] public virtual string MsPassword { get; set; }

		private string msPasswordInUi;

		/// <summary>
		/// Works like UserPasswordInUi, caching a placeholder view of MsPassword and writing back
		/// only values that are neither null nor the placeholder.
		/// </summary>
		public virtual string MsPasswordInUi
		{
			get
			{
				if (this.msPasswordInUi == null)
				{
					this.msPasswordInUi = string.IsNullOrEmpty(this.MsPassword)
						? string.Empty
						: PasswordPlaceholder;
				}

				return this.msPasswordInUi;
			}

			set
			{
				if (value != null && value != PasswordPlaceholder)
				{
					this.MsPassword = value;
					SetProperty(ref this.msPasswordInUi, value);
				}
			}
		}

		#endregion

		#region ScreenSettingsTabProperties

		[XmlSetting] public virtual bool LifenessCheckEnabled { get; set; }

		#region EncodingProperties

		[XmlSetting] public virtual VncEncodingEnum Encoding { get; set; }

		[XmlSetting] public virtual bool CopyRect { get; set; }

		[XmlSetting] public virtual bool CacheEncoding { get; set; }

		#endregion EncodingProperties


		#region ReservedSectionProperties

		[XmlSetting] public virtual bool ViewOnly { get; set; }

		[XmlSetting] public virtual bool RequestSharedSession { get; set; }

		[XmlSetting] public virtual bool RemoteInputEnabled { get; set; }

		[XmlSetting] public virtual bool EnableAutoReconnect { get; set; }

		#endregion ReservedSectionProperties


		#region SessionSectionProperties

		[XmlSetting] public virtual bool CustomCompression { get; set; }

		[XmlSetting] public virtual int CustomCompressionLevel { get; set; }

		[XmlSetting] public virtual bool JPEGCompression { get; set; }

		[XmlSetting] public virtual int JPEGCompressionLevel { get; set; }

		[XmlSetting] public virtual VncColorDepthEnum ColorDepth { get; set; }

		[XmlSetting] public virtual VncScreenStretchModeEnum StretchMode { get; set; }

		[XmlSetting]
		public virtual VncScreenStretchRenderingQualityEnum ScreenStretchRenderingQuality { get; set; }

		[XmlSetting(XmlSettingsOptions.Optional, "")]
		public virtual string DisplayScreenDeviceName { get; set; }

		#endregion SessionSectionProperties


		#region CursorSectionProperties

		[XmlSetting] public virtual VncCursorModeEnum MouseCursorMode { get; set; }

		[XmlSetting] public virtual VncCursorTrackingModeEnum LocalCursor { get; set; }

		#endregion CursorSectionProperties


		#region MiscUserInterfaceSectionProperties

		[XmlSetting] public virtual bool DisplayConnectionBar { get; set; }

		#endregion MiscUserInterfaceSectionProperties

		#endregion ScreenSettingsTabProperties


		#region ConnectionSettingsTabProperties

		#region ConnectionSectionProperties

		[XmlSetting] public virtual VncConnectionProxyTypeEnum ProxyType { get; set; }

		[XmlSetting] public virtual string ProxyIP { get; set; }

		[XmlSetting] public virtual string ProxyUser { get; set; }

		[XmlSetting] public virtual string ProxyPassword { get; set; }

		private string proxyPasswordInUi;

		/// <summary>
		/// Same placeholder scheme as the other password views, backed by ProxyPassword.
		/// </summary>
		public virtual string ProxyPasswordInUi
		{
			get
			{
				if (this.proxyPasswordInUi == null)
				{
					this.proxyPasswordInUi = string.IsNullOrEmpty(this.ProxyPassword)
						? string.Empty
						: PasswordPlaceholder;
				}

				return this.proxyPasswordInUi;
			}

			set
			{
				if (value != null && value != PasswordPlaceholder)
				{
					this.ProxyPassword = value;
					SetProperty(ref this.proxyPasswordInUi, value);
				}
			}
		}
		[XmlSetting] public virtual int ProxyPort { get; set; }

		[XmlSetting] public virtual VncEncryptionPluginTypeEnum EncryptionPlugin { get; set; }

		#endregion ConnectionSectionProperties


		#region ReservedSectionProperties

		[XmlSetting] public virtual bool ShowMessageBoxes { get; set; }

		#endregion ReservedSectionProperties


		#region KeyboardSectionProperties

		[XmlSetting] public virtual bool DisableClipboard { get; set; }

		[XmlSetting] public virtual bool EnableHotKeyCtrlAltDel { get; set; }

		[XmlSetting] public virtual long HotKeyCtrlAltDel { get; set; }

		[XmlSetting(XmlSettingsOptions.Optional, "true")]
		public virtual bool CaptureAltAndWinKey { get; set; }

		#endregion KeyboardSectionProperties


		#region MultiMonitorSectionProperties

		[XmlSetting] public virtual bool EnableMultiMonitor { get; set; }

		#endregion MultiMonitorSectionProperties


		#region ProfileBehaviourSectionProperties

		[XmlSetting] public virtual bool BlockClose { get; set; }

		#endregion ProfileBehaviourSectionProperties

		#endregion ConnectionSettingsTabProperties

		#region DialogSpecificRelevantProperties

		/// <summary>
		/// True only in VNC mode with PasswordRequired set. It is refreshed from the WindowsNTLM
		/// setter and from the PropertyChanged handler below.
		/// </summary>
		public bool ShowPasswordTextEdit => this.VNC && this.PasswordRequired;

		#endregion DialogSpecificRelevantProperties

		public class EditVncProfileViewModelMetaData : IMetadataProvider<EditVncProfileViewModel13>
		{
			public void BuildMetadata(MetadataBuilder<EditVncProfileViewModel13> builder)
			{
			}
		}

		/// <summary>
		/// Load runs before the handler is attached, so values set while loading don't trigger
		/// OnPropertyChanged.
		/// </summary>
		public EditVncProfileViewModel13(ProfileItem profile, int deviceId) : base(profile, deviceId)
		{
			this.Load();
			this.PropertyChanged += this.OnPropertyChanged;
		}

		/// <summary>
		/// Starts from the base class's message for the column and replaces it when RemotePort is
		/// below 1. For example, 0 gives the port error, while 5900 keeps the base message. No
		/// upper bound is checked.
		/// </summary>
		public override string this[string columnName]
		{
			get
			{
				var errorMessage = base[columnName];

				if (columnName == nameof(this.RemotePort) && this.RemotePort < 1)
				{
					errorMessage = Strings.PortMustBePositiveInteger_ErrorMessage;
				}

				return errorMessage;
			}
		}

		/// <summary>
		/// Keeps ShowPasswordTextEdit in step whenever a change to PasswordRequired is announced,
		/// since that property has no setter logic of its own.
		/// </summary>
		private void OnPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			if (e.PropertyName == nameof(this.PasswordRequired))
			{
				this.RaisePropertyChanged(nameof(ShowPasswordTextEdit));
			}
		}
	}
}
