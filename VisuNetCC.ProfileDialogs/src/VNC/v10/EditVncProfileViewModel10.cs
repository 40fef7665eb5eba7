/*
 * Holds the settings of one VNC connection profile as virtual properties marked [XmlSetting], for
 * editing in a dialog on top of the inherited profile handling. The constructor runs the inherited
 * Load before it subscribes its own PropertyChanged handler. Each of the three passwords is paired
 * with an InUi property that shows either nothing or the inherited PasswordPlaceholder, and that
 * writes through to the stored password only when the user enters something else. WindowsNTLM is
 * the one stored authentication flag; VNC and ShowPasswordTextEdit are derived from it. The
 * indexer adds a port check to the inherited validation.
 */
using System.ComponentModel;
using DevExpress.Mvvm;
using VisuNetCC.ProfileDialogs.Common;

namespace VisuNetCC.ProfileDialogs.VNC.v10
{
	/// <summary>
	/// The view model for the <see cref="EditVncProfileDialog10"/>.
	/// </summary>
	public class EditVncProfileViewModel10 : EditProfileBaseViewModel, IProfilePasswordChangeable
	{
		/// <summary>
		/// Creates a new instance of the <see cref="EditVncProfileViewModel10"/> class.
		/// </summary>
		/// <param name="profile">The profile that should be edited.</param>
		/// <param name="deviceId">The ID of the device the profile belongs to.</param>
		public EditVncProfileViewModel10(VisuNetCC.Views.RMDevices.DataTypes.ProfileItem profile, int deviceId)
			: base(profile, deviceId)
		{
			// Runs before the handler below is attached, so any change notifications Load raises
			// do not reach OnPropertyChanged.
			Load();
			// Relays announced PasswordRequired changes to ShowPasswordTextEdit, which has no
			// setter of its own to raise them.
			PropertyChanged += OnPropertyChanged;
		}

		[XmlSetting]
		public virtual string RemoteServer { get; set; }

		[XmlSetting(XmlSettingsOptions.Encrypted)]
		public virtual string UserPassword { get; set; }

		/// <summary>
		/// Null means not yet computed; the getter fills it once, and after that only the setter
		/// changes it.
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
					// Shows the placeholder instead of the secret: a stored password of any length
					// yields PasswordPlaceholder, while a null or empty one yields an empty box.
					userPasswordInUi = string.IsNullOrEmpty(UserPassword) ? string.Empty : PasswordPlaceholder;
				}

				return userPasswordInUi;
			}
			set
			{
				// Ignores null and the placeholder, so the UI echoing the placeholder back leaves
				// UserPassword as it was; any other text, even an empty string, replaces it.
				// Example: stored "abc" shows the placeholder, and typing "xyz" stores "xyz".
				if (value != null && value != PasswordPlaceholder)
				{
					// Updated before the notification, so listeners that read UserPassword see the
					// new value.
					UserPassword = value;

					SetProperty(ref userPasswordInUi, value, () => UserPasswordInUi);
				}
			}
		}

		[XmlSetting]
		public virtual int RemotePort { get; set; }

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
					// Same scheme as UserPasswordInUi, here for MsPassword; null and placeholder
					// writes are dropped in the setter.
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
		public virtual VncCursorTrackingModeEnum LocalCursor { get; set; }

		[XmlSetting]
		public virtual bool CopyRect { get; set; }

		[XmlSetting]
		public virtual VncEncodingEnum Encoding { get; set; }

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

		[XmlSetting]
		public virtual VncCursorModeEnum MouseCursorMode { get; set; }

		[XmlSetting]
		public virtual bool DisplayConnectionBar { get; set; }

		[XmlSetting]
		public virtual bool ConnectionBarPinned { get; set; }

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
					// Same scheme again for ProxyPassword, with the same dropped writes.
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

		/// <summary>
		/// Has no storage of its own: it is the inverse of WindowsNTLM, and setting it goes through
		/// that setter so the notifications fire.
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
				// Acts only on a real change, so assigning the current value raises nothing.
				if (value != _windowsNtlm)
				{
					SetProperty(ref _windowsNtlm, value, () => WindowsNTLM);

					// VNC and ShowPasswordTextEdit both read WindowsNTLM, so their bindings must
					// be told when it flips.
					RaisePropertyChanged("VNC");
					RaisePropertyChanged("ShowPasswordTextEdit");
				}
			}
		}

		[XmlSetting]
		public virtual bool EnableMultiMonitor { get; set; }

		[XmlSetting(XmlSettingsOptions.Optional, "")]
		public virtual string DisplayScreenDeviceName { get; set; }

		public override string this[string columnName]
		{
			get
			{
				string result = base[columnName];

				// Keeps the inherited error text except for RemotePort below 1: 0 or -3 get the
				// port message, while 1 and above pass through.
				if ((columnName == nameof(RemotePort)) && (RemotePort < 1))
				{
					result = VisuNetCC.ProfileDialogs.Properties.Strings.PortMustBePositiveInteger_ErrorMessage;
				}

				return result;
			}
		}

		/// <summary>
		/// True only for VNC authentication with PasswordRequired set; WindowsNTLM true hides the
		/// box whatever PasswordRequired says.
		/// </summary>
		public bool ShowPasswordTextEdit => VNC && PasswordRequired;

		private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == nameof(PasswordRequired))
			{
				RaisePropertyChanged(nameof(ShowPasswordTextEdit));
			}
		}
	}
}
