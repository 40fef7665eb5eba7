/*
 * Exposes the settings of one VNC connection profile as [XmlSetting] virtual properties for an
 * edit dialog, layered on the inherited profile handling. Construction calls the inherited Load
 * first and only then hooks OnPropertyChanged. The user, domain and proxy passwords each get an
 * InUi companion that displays an empty box or PasswordPlaceholder, and that forwards only
 * genuinely new input to the stored value. The stored WindowsNTLM flag drives the derived VNC and
 * ShowPasswordTextEdit, the indexer adds a port rule to the base validation, and a nested provider
 * is attached through the MetadataType attribute.
 */
using DevExpress.Mvvm.DataAnnotations;
using VisuNetCC.ProfileDialogs.Common;

namespace VisuNetCC.ProfileDialogs.VNC.v12
{
	/// <summary>
	/// The view model for the <see cref="EditVncProfileDialog12"/>.
	/// </summary>
	[System.ComponentModel.DataAnnotations.MetadataType(typeof(EditVncProfileViewModel12.EditVncProfileViewModelMetaData))]
	public class EditVncProfileViewModel12 : EditProfileBaseViewModel, IProfilePasswordChangeable
	{
		/// <summary>
		/// Creates a new instance of the <see cref="EditVncProfileViewModel12"/> class.
		/// </summary>
		/// <param name="profile">The profile that should be edited.</param>
		/// <param name="deviceId">The ID of the device the profile belongs to.</param>
		public EditVncProfileViewModel12(VisuNetCC.Views.RMDevices.DataTypes.ProfileItem profile, int deviceId)
			: base(profile, deviceId)
		{
			// Called before the subscription below, so whatever notifications loading raises
			// bypass OnPropertyChanged.
			Load();
			// Turns announced PasswordRequired changes into ShowPasswordTextEdit changes, since
			// that computed property cannot raise its own.
			PropertyChanged += OnPropertyChanged;
		}

		[XmlSetting]
		public virtual string RemoteServer { get; set; }

		[XmlSetting]
		public virtual int RemotePort { get; set; }

		[XmlSetting(XmlSettingsOptions.Encrypted)]
		public virtual string UserPassword { get; set; }

		/// <summary>
		/// Stays null until the first read; from then on only the setter updates it.
		/// </summary>
		private string userPasswordInUi;
		/// <summary>
		/// Gets / sets the password in the profile that should be shown in the UI.
		/// </summary>
		public virtual string UserPasswordInUi
		{
			get
			{
				if (userPasswordInUi == null)
				{
					// Hides the real value: any non-empty stored password displays as
					// PasswordPlaceholder, and a null or empty one as an empty string.
					userPasswordInUi = string.IsNullOrEmpty(UserPassword) ? string.Empty : PasswordPlaceholder;
				}

				return userPasswordInUi;
			}
			set
			{
				// Drops null and the placeholder, so the placeholder written back by the box does
				// not overwrite UserPassword. Example: with "abc" stored, the box shows the
				// placeholder; entering "" clears the password and entering "xyz" stores it.
				if (value != null && value != PasswordPlaceholder)
				{
					// Set before the notification, so a listener reacting to UserPasswordInUi
					// already reads the new stored value.
					UserPassword = value;

					SetProperty(ref userPasswordInUi, value, () => UserPasswordInUi);
				}
			}
		}

		/// <summary>
		/// Pure inverse of WindowsNTLM with no field; writes go through WindowsNTLM so both
		/// notifications are raised.
		/// </summary>
		public virtual bool VNC
		{
			get { return !WindowsNTLM; }
			set { WindowsNTLM = !value; }
		}

		private bool _windowsNtlm;
		[XmlSetting]
		public virtual bool WindowsNTLM
		{
			get { return _windowsNtlm; }
			set
			{
				// Ignores same-value writes, so no notifications fire without a real change.
				if (value != _windowsNtlm)
				{
					SetProperty(ref _windowsNtlm, value, () => WindowsNTLM);

					// Both derived properties depend on this flag. Example: with PasswordRequired
					// true, switching WindowsNTLM to true turns ShowPasswordTextEdit from true to
					// false.
					RaisePropertyChanged("VNC");
					RaisePropertyChanged(nameof(ShowPasswordTextEdit));
				}
			}
		}

		[XmlSetting]
		public virtual bool PasswordRequired { get; set; }

		[XmlSetting]
		public virtual string MsDomain { get; set; }

		[XmlSetting]
		public virtual string MsUser { get; set; }

		[XmlSetting]
		public virtual string MsPassword { get; set; }

		private string msPasswordInUi;
		/// <summary>
		/// Gets / sets the password in the profile that should be shown in the UI.
		/// </summary>
		public virtual string MsPasswordInUi
		{
			get
			{
				if (msPasswordInUi == null)
				{
					// Same placeholder scheme as UserPasswordInUi, here for MsPassword; the setter
					// drops null and placeholder writes likewise.
					msPasswordInUi = string.IsNullOrEmpty(MsPassword) ? string.Empty : PasswordPlaceholder;
				}

				return msPasswordInUi;
			}
			set
			{
				if (value != null && value != PasswordPlaceholder)
				{
					MsPassword = value;

					SetProperty(ref msPasswordInUi, value, () => MsPasswordInUi);
				}
			}
		}

		[XmlSetting]
		public virtual bool LifenessCheckEnabled { get; set; }

		[XmlSetting]
		public virtual VncEncodingEnum Encoding { get; set; }

		[XmlSetting]
		public virtual bool CopyRect { get; set; }

		[XmlSetting]
		public virtual bool CacheEncoding { get; set; }

		[XmlSetting]
		public virtual bool ViewOnly { get; set; }

		[XmlSetting]
		public virtual bool RequestSharedSession { get; set; }

		[XmlSetting]
		public virtual bool RemoteInputEnabled { get; set; }

		[XmlSetting]
		public virtual bool EnableAutoReconnect { get; set; }

		[XmlSetting]
		public virtual bool CustomCompression { get; set; }

		[XmlSetting]
		public virtual int CustomCompressionLevel { get; set; }

		[XmlSetting]
		public virtual bool JPEGCompression { get; set; }

		[XmlSetting]
		public virtual int JPEGCompressionLevel { get; set; }

		[XmlSetting]
		public virtual VncColorDepthEnum ColorDepth { get; set; }

		[XmlSetting]
		public virtual VncScreenStretchModeEnum StretchMode { get; set; }

		[XmlSetting]
		public virtual VncScreenStretchRenderingQualityEnum ScreenStretchRenderingQuality { get; set; }

		[XmlSetting(XmlSettingsOptions.Optional, "")]
		public virtual string DisplayScreenDeviceName { get; set; }

		[XmlSetting]
		public virtual VncCursorModeEnum MouseCursorMode { get; set; }

		[XmlSetting]
		public virtual VncCursorTrackingModeEnum LocalCursor { get; set; }

		[XmlSetting]
		public virtual bool DisplayConnectionBar { get; set; }

		[XmlSetting]
		public virtual VncConnectionProxyTypeEnum ProxyType { get; set; }

		[XmlSetting]
		public virtual string ProxyIP { get; set; }

		[XmlSetting]
		public virtual string ProxyUser { get; set; }

		[XmlSetting]
		public virtual string ProxyPassword { get; set; }

		private string proxyPasswordInUi;
		/// <summary>
		/// Gets / sets the password in the profile that should be shown in the UI.
		/// </summary>
		public virtual string ProxyPasswordInUi
		{
			get
			{
				if (proxyPasswordInUi == null)
				{
					// Same scheme once more for ProxyPassword, with the same filtering in the
					// setter.
					proxyPasswordInUi = string.IsNullOrEmpty(ProxyPassword) ? string.Empty : PasswordPlaceholder;
				}

				return proxyPasswordInUi;
			}
			set
			{
				if (value != null && value != PasswordPlaceholder)
				{
					ProxyPassword = value;

					SetProperty(ref proxyPasswordInUi, value, () => ProxyPasswordInUi);
				}
			}
		}

		[XmlSetting]
		public virtual int ProxyPort { get; set; }

		[XmlSetting]
		public virtual VncEncryptionPluginTypeEnum EncryptionPlugin { get; set; }

		[XmlSetting]
		public virtual bool ShowMessageBoxes { get; set; }

		[XmlSetting]
		public virtual bool DisableClipboard { get; set; }

		[XmlSetting]
		public virtual bool EnableHotKeyCtrlAltDel { get; set; }

		[XmlSetting]
		public virtual long HotKeyCtrlAltDel { get; set; }

		[XmlSetting]
		public virtual bool EnableMultiMonitor { get; set; }


		[XmlSetting]
		public virtual bool BlockClose { get; set; }

		public override string this[string columnName]
		{
			get
			{
				string result = base[columnName];

				// Replaces the base error text only for RemotePort below 1; e.g. 0 returns the
				// port message, and 5900 returns whatever the base gave.
				if ((columnName == nameof(RemotePort)) && (RemotePort < 1))
				{
					result = VisuNetCC.ProfileDialogs.Properties.Strings.PortMustBePositiveInteger_ErrorMessage;
				}

				return result;
			}
		}

		/// <summary>
		/// Shown only when VNC authentication is chosen and a password is required.
		/// </summary>
		public bool ShowPasswordTextEdit => VNC && PasswordRequired;

		private void OnPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			if (e.PropertyName == nameof(PasswordRequired))
			{
				RaisePropertyChanged(nameof(ShowPasswordTextEdit));
			}
		}

		/// <summary>
		/// Bound to this view model by the MetadataType attribute on the class.
		/// </summary>
		public class EditVncProfileViewModelMetaData : IMetadataProvider<EditVncProfileViewModel12>
		{
			public void BuildMetadata(MetadataBuilder<EditVncProfileViewModel12> builder)
			{
			}
		}
	}
}
