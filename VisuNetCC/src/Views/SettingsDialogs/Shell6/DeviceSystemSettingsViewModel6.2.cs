/*
 * View model for one device's system settings dialog, built on the DevExpress MVVM POCO model. The
 * constructor calls LoadData, which reads the device's stored offline data through Entity
 * Framework Core and keeps the settings contract objects for the bound properties to read and
 * write. SaveData writes those same objects back, hashes a newly entered factory reset password,
 * marks the record dirty and broadcasts a change message. PartialRefreshAsync asks the live device
 * for its data and adds only new displays and certificates, leaving edits in progress alone.
 * RefreshData, run by messenger callbacks, updates only connection status and versions. Stored
 * secrets are shown as PasswordPlaceholder, and setters and validation skip that marker.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using DevExpress.Mvvm;
using DevExpress.Mvvm.DataAnnotations;
using DevExpress.Mvvm.POCO;
using Microsoft.EntityFrameworkCore;
using RMShell.FactoryReset.Shared.Services;
using VisuNetCC.CommunicationServices;
using VisuNetCC.Commands.RMDevice;
using VisuNetCC.Controls;
using VisuNetCC.Db;
using VisuNetCC.Db.Interfaces;
using VisuNetCC.Db.Messages;
using VisuNetCC.Db.Models;
using VisuNetCC.Dialogs.ErrorDialogs;
using VisuNetCC.Infrastructure;
using VisuNetCC.Infrastructure.DataTypes;
using VisuNetCC.Infrastructure.Helper.PasswordValidator;
using VisuNetCC.Infrastructure.Interfaces;
using VisuNetCC.Models;
using VisuNetCC.Models.ServiceVersioning;
using VisuNetCC.ProfileDialogs.Services;
using VisuNetCC.Resources.RMShell5.RMShell;
using VisuNetCC.Views.RMDevices.DataTypes;
using VisuNetCC4.Shared.Helper;
using VisuNetCC4.Shared.Services;
using VisuNetServiceContracts;
using VisuNetServiceContracts.DataTypes;

namespace VisuNetCC.Views.SettingsDialogs.Shell6;

[POCOViewModel]
public class DeviceSystemSettingsViewModel6 : DeviceSystemSettingsBase, IDataErrorInfo, IDbDataAware
{
    /// <summary>
    /// Key for every database lookup in this class, and the filter for incoming device change
    /// messages.
    /// </summary>
    private readonly int deviceId;
    /// <summary>
    /// Status last read from the database; CanPartialRefreshAsync checks it, so a live refresh is
    /// offered only while it is Online.
    /// </summary>
    private ConnectionStatus cachedConnectionStatus;

    #region Services

    private readonly IDialogService dialogService;
    private readonly IDbProvider dbProvider;
    private readonly IMessenger messenger;
    private readonly IMessageBoxService messageBoxService;
    private readonly ILicenseService licenseService;
    private readonly LicenseChecker licenseChecker;

    #endregion Services

    /// <summary>
    /// Backing field for IsDesktopSharingEnabled, so LoadData can set the value without the
    /// setter's side effect firing.
    /// </summary>
    private bool isDesktopSharingEnabled;
    /// <summary>
    /// True only while LoadData runs; the finally block clears it. IsDesktopSharingEnabled checks
    /// it so loading does not overwrite the stored secure tunnel flag.
    /// </summary>
    private bool loadingData;

    #region Properties

    /// <summary>
    /// LoadData replaces this whole collection, so OnViewLoaded must subscribe after loading, or
    /// the handler sits on a dropped instance.
    /// </summary>
    public virtual ObservableCollection<string> Licenses { get; set; } = new();
    public virtual ObservableCollection<string> AvailableLanguages { get; set; } = new();

    /// <summary>
    /// Encrypted desktop sharing password as SaveData stores it in Base64. It starts as an empty
    /// array, which Base64 encodes as an empty string.
    /// </summary>
    public byte[] DesktopSharingPasswordEncrypted { get; set; } = new byte[0];
    /// <summary>
    /// Marker shown in a password box when a secret is already stored. The password setters ignore
    /// it and PIN validation skips it, so the marker is never encrypted or hashed as a real value.
    /// </summary>
    public const string PasswordPlaceholder = "(XXXXX)";


    /// <summary>
    /// Copy of AvailableDisplays held in an ObservableCollection so the combo box gets change
    /// notices; RefreshInternalDisplays fills it.
    /// </summary>
    private ObservableCollection<Display> availableDisplaysInternal = new();

    #endregion Properties

    #region Device Data Properties

    public virtual ObservableCollection<IImageItem> AvailableWallpapers { get; set; } = new();
    public virtual ObservableCollection<IImageItem> AvailableLogos { get; set; } = new();

    /// <summary>
    /// Protected because Create builds the instance through ViewModelSource, which adds change
    /// notification to the virtual properties. LoadData must run before SetCompatibilityFlags,
    /// which reads ShellVersion and ServiceVersion.
    /// </summary>
    protected DeviceSystemSettingsViewModel6(int deviceId, IDialogService dialogService) :
        base()
    {
        this.deviceId = deviceId;
        this.dialogService = dialogService;
        this.dbProvider = IoC.Instance.Get<IDbProvider>();
        this.messenger = IoC.Instance.Get<IMessenger>();
        this.messageBoxService = IoC.Instance.Get<IMessageBoxService>();
        licenseService = IoC.Instance.Get<ILicenseService>();
        licenseChecker = IoC.Instance.Get<LicenseChecker>();

        LoadData();
        SetCompatibilityFlags();
    }

    /// <summary>
    /// The only way to get an instance; it returns the DevExpress POCO proxy, not a plain object.
    /// </summary>
    public static DeviceSystemSettingsViewModel6 Create(int deviceId, IDialogService dialogService)
    {
        return ViewModelSource.Create(() => new DeviceSystemSettingsViewModel6(deviceId, dialogService));
    }

    // Computer Name or Description
    public bool ErrorOnLoadingData { get; private set; }
    /// <summary>
    /// Set when SaveData catches an exception, so callers can tell the save failed after the
    /// message box closes.
    /// </summary>
    public bool ErrorOnSavingData { get; private set; }
    public virtual string ComputerName { get; set; }
    public virtual string ComputerDescription { get; set; }

    public virtual string ShellVersion { get; set; }

    public virtual string ServiceVersion { get; set; }

    public virtual string PrimaryDnsSuffix { get; set; }

    #region GlobalSettings

    public virtual GlobalSettingsDataContract GlobalSettingsData { get; set; }

    /// <summary>
    /// Holds the user's entry, or PasswordPlaceholder when a hash already exists. Validating this
    /// property also stores its hash in GlobalSettingsData.
    /// </summary>
    public virtual string PrevisPin { get; set; }

    /// <summary>
    /// Holds the inverted form of the stored PrevisContrast; LoadData and SaveData both pass it
    /// through PrevisEffectIntensityConverter.
    /// </summary>
    public virtual uint PrevisEffectIntensity { get; set; }

    /// <summary>
    /// True when any license key counts as Pro for the current shell version.
    /// LicensesOnCollectionChanged raises the change notice, because the proxy cannot see changes
    /// made inside the collection.
    /// </summary>
    public virtual bool IsProLicenseInstalled => Licenses.Any(IsProLicense);

    #endregion GlobalSettings

    #region Desktop Sharing

    /// <summary>
    /// Display list from the device data, the same list object LoadData read from the record;
    /// RefreshDisplays appends to it.
    /// </summary>
    public virtual List<Display> AvailableDisplays { get; set; }

    /// <summary>
    /// Combobox needs a observable list, therefore an observable collection is needed.
    /// </summary>
    public virtual ObservableCollection<Display> AvailableDisplaysInternal
    {
        get
        {
            // Rebuilds when the field is null, or when source displays exist but the copy is
            // empty. Example: AvailableDisplays holds 2 displays and the copy holds 0, so a new
            // collection is made and filled with 2 copies.
            if (availableDisplaysInternal == null || (AvailableDisplays != null && AvailableDisplays.Count > 0 && availableDisplaysInternal.Count == 0))
            {
                availableDisplaysInternal = new ObservableCollection<Display>();
                RefreshInternalDisplays();
            }

            return availableDisplaysInternal;
        }
    }

    #endregion Desktop Sharing

    #region GlobalSettings (Device Manager)

    /// <summary>
    /// The stored flag means hide, and the UI means show, so both directions invert it. A null
    /// stored flag reads as false, which shows as true; any write stores an explicit value.
    /// </summary>
    public virtual bool ShowSystemToolsFromOperator
    {
        get => !GlobalSettingsData.HideSystemToolsFromOperator.GetValueOrDefault();
        set => GlobalSettingsData.HideSystemToolsFromOperator = !value;
    }

    public virtual bool ShowIpAddressFromAboutTile
    {
        get => !GlobalSettingsData.HideIpAddressFromAboutTile.GetValueOrDefault();
        set => GlobalSettingsData.HideIpAddressFromAboutTile = !value;
    }

    public virtual bool ShowWedgeAppFromOperator
    {
        get => !GlobalSettingsData.HideWedgeAppFromOperator.GetValueOrDefault();
        set => GlobalSettingsData.HideWedgeAppFromOperator = !value;
    }

    /// <summary>
    /// A null stored value reads as false; the setter always stores an explicit bool.
    /// </summary>
    public virtual bool UseTabTipAsOsk
    {
        get => GlobalSettingsData.UseTabTipAsOsk.GetValueOrDefault();
        set => GlobalSettingsData.UseTabTipAsOsk = value;
    }

    public virtual bool EnableGlobalTaskBar
    {
        get => GlobalSettingsData.EnableGlobalTaskBar.GetValueOrDefault();
        set => GlobalSettingsData.EnableGlobalTaskBar = value;
    }


    #endregion GlobalSettings (Device Manager)

    #region Mouse (Device Manager)

    public virtual MouseSettingsDataContracts MouseSettingsData { get; set; }

    /// <summary>
    /// Guards against a null MouseSettingsData are absent, so the mouse contract must be loaded
    /// before this binds.
    /// </summary>
    public virtual bool LoadMouseSettingsOnShellStart
    {
        get => MouseSettingsData.LoadSettingsOnShellStart;
        set
        {
            // Clamps the speed and timing values into range only when the flag actually changes,
            // in either direction, before the flag is stored.
            if (value != MouseSettingsData.LoadSettingsOnShellStart)
            {
                // Clamps CursorSpeed to 1..20: 0 becomes 1, 25 becomes 20, 7 stays 7.
                var newCursorSpeed = CursorSpeed < 1 ? 1 : CursorSpeed;
                newCursorSpeed = newCursorSpeed > 20 ? 20 : newCursorSpeed;
                CursorSpeed = newCursorSpeed;

                // Clamps DoubleClickTime to 200..5000: 100 becomes 200, 9000 becomes 5000.
                var newDoubleClickTime = DoubleClickTime < 200 ? 200 : DoubleClickTime;
                newDoubleClickTime = newDoubleClickTime > 5000 ? 5000 : newDoubleClickTime;
                DoubleClickTime = newDoubleClickTime;

                // The clamped values go through their own setters, but both are raised again so
                // the bound controls read the clamped numbers.
                RaisePropertiesChanged(nameof(CursorSpeed), nameof(DoubleClickTime));
            }

            // Stored after clamping and always raised, even when the value did not change.
            MouseSettingsData.LoadSettingsOnShellStart = value;
            RaisePropertyChanged(nameof(LoadMouseSettingsOnShellStart));
        }
    }

    public virtual int CursorSpeed
    {
        get => MouseSettingsData.CursorSpeed;
        set
        {
            MouseSettingsData.CursorSpeed = value;
            RaisePropertyChanged(nameof(CursorSpeed));
        }
    }

    public virtual int DoubleClickTime
    {
        get => MouseSettingsData.DoubleClickTime;
        set
        {
            MouseSettingsData.DoubleClickTime = value;
            RaisePropertyChanged(nameof(DoubleClickTime));
        }
    }

    #endregion Mouse (Device Manager)

    #region Keyboard (Device Manager)

    public virtual KeyboardSettingsDataContract KeyboardSettingsData { get; set; }

    #endregion Keyboard (Device Manager)

    #region Proxy (Device Manager)

    public virtual ProxySettingsDataContract ProxySettingsData { get; set; }

    #endregion Proxy (Device Manager)

    #region VisuNetCC (Device Manager)

    public virtual VisunetCCSettingsDataContract VisuNetCCSettingsData { get; set; }

    #endregion VisuNetCC (Device Manager)

    #region Network

    public virtual NetworkAdapterInformationViewModel[] NetworkAdapterInfo { get; set; }

    #endregion Network

    #region Desktop Sharing

    /// <summary>
    /// Outside of loading, turning desktop sharing on or off also sets SecureTunnelServiceEnabled
    /// to the same value. During LoadData, loadingData blocks that, so the two stored flags stay as
    /// saved.
    /// </summary>
    public virtual bool IsDesktopSharingEnabled
    {
        get => isDesktopSharingEnabled;
        set
        {
            SetProperty(ref isDesktopSharingEnabled, value, nameof(IsDesktopSharingEnabled));
            if (!loadingData)
            {
                SecureTunnelServiceEnabled = value;
            }
        }
    }

    /// <summary>
    /// Index of the shared display; 0 is the index of the synthetic "Share all displays" entry the
    /// getter below returns.
    /// </summary>
    public virtual int DesktopSharingShareDisplay { get; set; }
    private VisuNetServiceContracts.Display desktopSharingShareDisplayInternal;

    public virtual Display DesktopSharingShareDisplayInternal
    {
        get
        {
            // Looks up the display whose Index matches DesktopSharingShareDisplay; the selection
            // comes from this lookup, not from the backing field.
            var display = AvailableDisplaysInternal.FirstOrDefault(d => d.Index == DesktopSharingShareDisplay);
            if (display == null)
            {
                // No display matched, for example when the list is still empty, so a fresh entry
                // with index 0 is returned; each call makes a new object.
                display = new Display { DisplayName = "Share all displays", Index = 0 };
            }

            return display;
        }
        set
        {
            // A null value is ignored, so the stored display number stays as it was.
            if (value != null)
            {
                DesktopSharingShareDisplay = value.Index;
                SetProperty(ref desktopSharingShareDisplayInternal, value);
            }
        }
    }

    private string desktopSharingPassword;

    /// <summary>
    /// The getter returns the plain text entered, or the placeholder; the encrypted bytes are kept
    /// separately for saving.
    /// </summary>
    public virtual string DesktopSharingPassword
    {
        get => desktopSharingPassword;
        set
        {
            // Null and the placeholder are ignored, so rebinding the marker leaves both the
            // encrypted bytes and the field unchanged.
            if (value != null && value != PasswordPlaceholder)
            {
                // Encrypts first so DesktopSharingPasswordEncrypted always matches the last real
                // password entered.
                DesktopSharingPasswordEncrypted = AesEncryption.EncryptStringToBytes(value);
                SetProperty(ref desktopSharingPassword, value);
            }
        }
    }

    public virtual bool DesktopSharingPasswordIsEnabled { get; set; }

    #endregion Desktop Sharing

    #region Secure Tunnel

    public virtual SecureTunnelServerDataContract SecureTunnelServerData { get; set; }

    /// <summary>
    /// Reads and writes SecureTunnelServerData directly, so that contract must be loaded before the
    /// view binds.
    /// </summary>
    public virtual bool SecureTunnelServiceEnabled
    {
        get => SecureTunnelServerData.SecureTunnelServiceEnabled;
        set
        {
            SecureTunnelServerData.SecureTunnelServiceEnabled = value;
            // SecureTunnelCertificateListIsEnabled depends on this flag, so it is raised too.
            RaisePropertiesChanged(nameof(SecureTunnelServiceEnabled), nameof(SecureTunnelCertificateListIsEnabled));
        }
    }

    /// <summary>
    /// Raises SecureTunnelCertificateListIsEnabled as well, since the list is disabled while the
    /// default certificate is used.
    /// </summary>
    public virtual bool SecureTunnelUseDefaultCertificate
    {
        get => SecureTunnelServerData.UseDefaultCertificate;
        set
        {
            SecureTunnelServerData.UseDefaultCertificate = value;
            RaisePropertiesChanged(nameof(SecureTunnelUseDefaultCertificate), nameof(SecureTunnelCertificateListIsEnabled));
        }
    }

    private ObservableCollection<CertificateListItem> secureTunnelCertificateList;

    /// <summary>
    /// Built lazily on first read from SecureTunnelServerData.CertificateList and cached;
    /// RefreshSecureTunnelCertificateList only appends to it. SaveData writes it back as the stored
    /// list.
    /// </summary>
    public virtual ObservableCollection<CertificateListItem> SecureTunnelCertificateList
    {
        get
        {
            // Once built, the collection is reused even if SecureTunnelServerData is later
            // replaced.
            if (secureTunnelCertificateList != null)
            {
                return secureTunnelCertificateList;
            }

            // The source list must not be null here; the loop reads it without a guard.
            secureTunnelCertificateList = new ObservableCollection<CertificateListItem>();
            foreach (var item in SecureTunnelServerData.CertificateList)
            {
                secureTunnelCertificateList.Add(item);
            }

            return secureTunnelCertificateList;
        }
        set => SetProperty(ref secureTunnelCertificateList, value);
    }

    private CertificateListItem selectedSecureTunnelCertificateListItem;

    /// <summary>
    /// The first read resolves the item from the stored thumbprint, compared case-insensitively.
    /// The loop does not stop at a match, so with several matches the last one wins. It stays null
    /// if nothing matches, and then the search runs again on the next read.
    /// </summary>
    public virtual CertificateListItem SelectedSecureTunnelCertificateListItem
    {
        get
        {
            if (selectedSecureTunnelCertificateListItem == null)
            {
                foreach (var item in SecureTunnelCertificateList)
                {
                    if (string.Equals(item.Thumbprint, SecureTunnelServerData.CertificateThumbprint, StringComparison.OrdinalIgnoreCase))
                    {
                        selectedSecureTunnelCertificateListItem = item;
                    }
                }
            }

            return selectedSecureTunnelCertificateListItem;
        }
        // Stored thumbprint, store location and store name are rewritten only when one of them
        // differs. The item's StoreLocationValue and StoreNameValue are compared with the stored
        // fields.
        set
        {
            // On Value setter is called also if new value is identical to old one, for example null-check uses this additionally
            if (!string.Equals(value.Thumbprint, SecureTunnelServerData.CertificateThumbprint, StringComparison.OrdinalIgnoreCase)
                || value.StoreLocationValue != SecureTunnelServerData.CertificateStoreLocation
                || value.StoreNameValue != SecureTunnelServerData.CertificateStoreName)
            {
                SecureTunnelServerData.CertificateThumbprint = value.Thumbprint;
                SecureTunnelServerData.CertificateStoreLocation = value.StoreLocationValue;
                SecureTunnelServerData.CertificateStoreName = value.StoreNameValue;
            }

            SetProperty(ref selectedSecureTunnelCertificateListItem, value);
        }
    }

    /// <summary>
    /// Enabled only while the tunnel service is on and a custom certificate is chosen, for example
    /// service on and default off gives true.
    /// </summary>
    public virtual bool SecureTunnelCertificateListIsEnabled => SecureTunnelServerData.SecureTunnelServiceEnabled && !SecureTunnelUseDefaultCertificate;

    #endregion Secure Tunnel

    #region Shell Theme Data

    public virtual ThemeDataContract ThemeData { get; internal set; }

    /// <summary>
    /// Writes the chosen item's FileName into ThemeData before notifying, so SaveData stores the
    /// selection. With no ThemeData, only the view model field changes.
    /// </summary>
    public virtual IImageItem SelectedWallpaper
    {
        get => selectedWallpaper;
        set
        {
            // ThemeData may be null when no theme data was stored; PopulateThemeLists also
            // tolerates that.
            if (ThemeData != null)
            {
                ThemeData.SelectedWallpaper = value.FileName;
            }

            SetProperty(ref selectedWallpaper, value, () => SelectedWallpaper);
        }
    }

    /// <summary>
    /// Same pattern as SelectedWallpaper: FileName goes into ThemeData.SelectedLogo when ThemeData
    /// exists.
    /// </summary>
    public virtual IImageItem SelectedLogo
    {
        get => selectedLogo;
        set
        {
            if (ThemeData != null)
            {
                ThemeData.SelectedLogo = value.FileName;
            }

            SetProperty(ref selectedLogo, value, () => SelectedLogo);
        }
    }

    private IImageItem selectedWallpaper;
    private IImageItem selectedLogo;

    #endregion Shell Theme Data

    #region Secuirty Settings (Device Manager)

    public virtual SecuritySettingsDataContract SecuritySettingsData { get; set; }

    private string factoryResetPasswordPlain;

    /// <summary>
    /// Holds only the new plain text; SaveData hashes it with a fresh salt. After loading, it shows
    /// the placeholder when a hash already exists.
    /// </summary>
    public virtual string FactoryResetPasswordPlain
    {
        get => factoryResetPasswordPlain;
        set
        {
            // Null and the placeholder are ignored, so SaveData sees the placeholder and keeps the
            // stored hash.
            if (value != null && value != PasswordPlaceholder)
            {
                SetProperty(ref factoryResetPasswordPlain, value);
            }
        }
    }

    #endregion Secuirty Settings (Device Manager)

    #region VisuNetCC (Administration)

    /// <summary>
    /// Notifies only on a real change, unlike the secure tunnel flag above.
    /// </summary>
    public virtual bool VisuNetCCUseDefaultCertificate
    {
        get => VisuNetCCSettingsData.UseDefaultCertificate;
        set
        {
            if (value != VisuNetCCSettingsData.UseDefaultCertificate)
            {
                VisuNetCCSettingsData.UseDefaultCertificate = value;
                RaisePropertiesChanged(nameof(VisuNetCCUseDefaultCertificate));
            }
        }
    }

    private ObservableCollection<CertificateListItem> visuNetCCCertificateList;

    /// <summary>
    /// Built lazily and cached like SecureTunnelCertificateList. A missing contract or list is
    /// logged and gives an empty collection.
    /// </summary>
    public virtual ObservableCollection<CertificateListItem> VisuNetCCCertificateList
    {
        get
        {
            if (visuNetCCCertificateList != null)
            {
                return visuNetCCCertificateList;
            }

            visuNetCCCertificateList = new ObservableCollection<CertificateListItem>();
            if (VisuNetCCSettingsData?.CertificateList == null)
            {
                Log.Error(this, $"{nameof(VisuNetCCSettingsData)}.{nameof(VisuNetCCSettingsData.CertificateList)} is null");
                // The empty collection is already cached, so later reads return it and do not
                // retry the source; RefreshVisuNetControlCenterCertificates can still add items to
                // it.
                return visuNetCCCertificateList;
            }

            foreach (var item in VisuNetCCSettingsData.CertificateList)
            {
                visuNetCCCertificateList.Add(item);
            }

            return visuNetCCCertificateList;
        }
        set => SetProperty(ref visuNetCCCertificateList, value);
    }

    private CertificateListItem selectedVisuNetCCCertificateListItem;

    /// <summary>
    /// Same lookup as the secure tunnel selection: case-insensitive thumbprint match, last match
    /// wins, null when nothing matches.
    /// </summary>
    public virtual CertificateListItem SelectedVisuNetCCCertificateListItem
    {
        get
        {
            if (selectedVisuNetCCCertificateListItem == null)
            {
                foreach (var item in VisuNetCCCertificateList)
                {
                    if (string.Equals(item.Thumbprint, VisuNetCCSettingsData.CertificateThumbprint, StringComparison.OrdinalIgnoreCase))
                    {
                        selectedVisuNetCCCertificateListItem = item;
                    }
                }
            }

            return selectedVisuNetCCCertificateListItem;
        }
        set
        {
            // On Value setter is called also if new value is identical to old one, for example null-check uses this additionally
            if (!(string.Equals(value.Thumbprint, VisuNetCCSettingsData?.CertificateThumbprint, StringComparison.OrdinalIgnoreCase)
                    && value.StoreLocation == VisuNetCCSettingsData?.CertificateStoreLocation
                    && value.StoreName == VisuNetCCSettingsData?.CertificateStoreName))
            {
                // Here StoreLocation and StoreName are compared and copied. The stored values are
                // written only when any of the three fields differ.
                VisuNetCCSettingsData.CertificateThumbprint = value.Thumbprint;
                VisuNetCCSettingsData.CertificateStoreLocation = value.StoreLocation;
                VisuNetCCSettingsData.CertificateStoreName = value.StoreName;
            }

            SetProperty(ref selectedVisuNetCCCertificateListItem, value);
        }
    }

    #endregion VisuNetCC (Administration)

    #region Serial Port Dependencies

    /// Serial Port Dependencies

    public virtual bool ShowRfidReaderTypeDisabledHint => string.IsNullOrEmpty(GlobalSettingsData.SelectedRfidReader);

    #endregion Serial Port Dependencies

    #endregion Device Data Properties

    #region IDataErrorInfo

    /// <summary>
    /// IDataErrorInfo implementation.
    /// </summary>
    /// <param name="columnName">Property name to check for validation.</param>
    /// <returns>Returns null of property could be validated, otherwise text is returned describing the reaseon.</returns>
    public string this[string columnName]
    {
        // WPF calls this for each bound property that has validation on. Only ComputerName and
        // PrevisPin have rules; every other column yields null.
        get
        {
            Log.Debug(this, $"Validate {columnName}");
            string validationResult = null;

            // ValidateComputerName returns an empty string when valid, so the emptiness check
            // turns that into null for the binding.
            if (columnName == nameof(ComputerName))
            {
                var computerNameValidationResult = ValidateComputerName();
                if (!string.IsNullOrEmpty(computerNameValidationResult))
                {
                    validationResult = computerNameValidationResult;
                }
            }
            else if (columnName == nameof(PrevisPin))
            {
                // Validating the PIN also hashes it into GlobalSettingsData, so the stored hash
                // follows each accepted edit even before SaveData.
                var pinValidationResult = SetAndValidatePrevisPin();
                if (!string.IsNullOrEmpty(pinValidationResult))
                {
                    validationResult = pinValidationResult;
                }
            }

            // IsInvalid keeps a result for each column. IsError is set while any column is invalid.
            IsInvalid[columnName] = validationResult != null;

            // Example: ComputerName invalid and PrevisPin valid gives IsInvalid {ComputerName:
            // true, PrevisPin: false}, so IsError is true until ComputerName validates again.
            IsError = IsInvalid.Values.Any(x => x);

            return validationResult;
        }
    }

    /// <summary>
    /// Last validation result per column name; a column not yet validated does not count toward
    /// IsError.
    /// </summary>
    protected readonly Dictionary<string, bool> IsInvalid = new Dictionary<string, bool>();

    /// <summary>
    /// Never assigned, so it is always null and errors are reported only per property through the
    /// indexer.
    /// </summary>
    public string Error { get; }

    #endregion IDataErrorInfo

    /// <summary>
    /// Updated by the indexer each time a column is validated.
    /// </summary>
    public override bool IsError { get; set; }

    /// <summary>
    /// Drops all loaded contracts and marks the device Offline; once it runs, the contract-backed
    /// properties have no data to read.
    /// </summary>
    private void ClearData()
    {
        cachedConnectionStatus = ConnectionStatus.Offline;
        ShellVersion = null;
        ServiceVersion = null;
        ComputerName = string.Empty;
        ComputerDescription = string.Empty;
        PrimaryDnsSuffix = string.Empty;
        GlobalSettingsData = null;
        MouseSettingsData = null;
        KeyboardSettingsData = null;
        ProxySettingsData = null;
        VisuNetCCSettingsData = null;
        SecureTunnelServerData = null;
        ThemeData = null;
        SecuritySettingsData = null;
    }

    #region IDbDataAware

    /// <summary>
    /// Subscribes to the current Licenses instance only; OnViewUnloaded must detach the same
    /// handler to keep the pair balanced.
    /// </summary>
    public void OnViewLoaded()
    {
        Log.Debug(this, "OnViewLoaded()");

        Licenses.CollectionChanged += LicensesOnCollectionChanged;
    }

    /// <summary>
    /// Detaches the handler added in OnViewLoaded.
    /// </summary>
    public void OnViewUnloaded()
    {
        Log.Debug(this, "OnViewUnloaded()");

        Licenses.CollectionChanged -= LicensesOnCollectionChanged;
    }

    /// <summary>
    /// Updates only connection status and versions, so settings the user is editing are not
    /// overwritten when a change message arrives.
    /// </summary>
    public void RefreshData()
    {
        try
        {
            using (var db = dbProvider.GetDb())
            {
                // First throws when no device has this id; the catch below logs it and the old
                // values stay.
                var device = db.Devices.Include(x => x.OfflineData).First(x => x.Id == deviceId);
                cachedConnectionStatus = device.Status;
                ShellVersion = device.OfflineData.LastShellVersion;
                ServiceVersion = device.OfflineData.LastServiceVersion;
            }
        }
        catch (Exception ex)
        {
            Log.Error(this, $"Could not update offline data view.", ex);
        }
    }

    #endregion

    /// <summary>
    /// Writes every bound contract and value back into the device's offline data record in one
    /// database context, then notifies other listeners. Any exception is logged, shown in a message
    /// box and recorded in ErrorOnSavingData.
    /// </summary>
    public override void SaveData()
    {
        Log.Debug(this, "Save date into the database.");

        try
        {
            using (var db = dbProvider.GetDb())
            {
                // Loads a fresh entity in a new context, then assigns the contract objects this
                // view model has held since LoadData.
                var device = db.Devices.Include(x => x.OfflineData).First(x => x.Id == deviceId);
                device.OfflineData.OfflineData.ComputerName = ComputerName;
                device.OfflineData.OfflineData.ComputerDescription = ComputerDescription;
                device.OfflineData.OfflineData.PrimaryDnsSuffix = PrimaryDnsSuffix;

                #region GlobalSettings (Device Manager)

                device.OfflineData.OfflineData.GlobalSettings = GlobalSettingsData;

                #endregion GlobalSettings (Device Manager)

                #region Mouse (Device Manager)

                device.OfflineData.OfflineData.MouseSettings = MouseSettingsData;

                #endregion Mouse (Device Manager)

                #region Keyboard (Device Manager)

                device.OfflineData.OfflineData.KeyboardSettings = KeyboardSettingsData;

                #endregion Keyboard (Device Manager)

                #region Proxy (Device Manager)

                device.OfflineData.OfflineData.ProxySettings = ProxySettingsData;

                #endregion Proxy (Device Manager)

                #region VisuNetcControlCenter (Device Manager)

                device.OfflineData.OfflineData.VisunetCCSettings = VisuNetCCSettingsData;

                #endregion VisuNetcControlCenter (Device Manager)

                #region Secure Tunnel

                device.OfflineData.OfflineData.SecureTunnelServerInformation = SecureTunnelServerData;
                // Replaces the stored certificate list with the UI list, so certificates added by
                // PartialRefreshAsync are persisted.
                device.OfflineData.OfflineData.SecureTunnelServerInformation.CertificateList = SecureTunnelCertificateList.ToList();

                #endregion Secure Tunnel

                #region Shell Theme Data

                device.OfflineData.OfflineData.Theme = ThemeData;

                #endregion Shell Theme Data

                #region Secuirty Settings (Device Manager)

                device.OfflineData.OfflineData.SecuritySettings = SecuritySettingsData;

                #endregion Secuirty Settings (Device Manager)

                // Converts each adapter view model back with Export; NetworkAdapterInfo must not
                // be null here.
                device.OfflineData.OfflineData.NetworkAdapterInfo = GetNetworkAdapterInformations(NetworkAdapterInfo);
                device.OfflineData.OfflineData.LicenseKeys = Licenses.ToArray();
                device.OfflineData.OfflineData.DesktopSharingEnabled = IsDesktopSharingEnabled;
                device.OfflineData.OfflineData.DesktopSharingScreen = DesktopSharingShareDisplay;
                // Stored as Base64 of the encrypted bytes; LoadData reverses this with
                // Convert.FromBase64String.
                device.OfflineData.OfflineData.DesktopSharingPassword = Convert.ToBase64String(DesktopSharingPasswordEncrypted);

                // Converts back from the UI value: an intensity of 30 is stored as contrast 70.
                device.OfflineData.OfflineData.GlobalSettings.PrevisContrast = PrevisEffectIntensityConverter(PrevisEffectIntensity);

                // Only a newly typed password is processed; the placeholder means the stored hash
                // stays.
                if (FactoryResetPasswordPlain != null && FactoryResetPasswordPlain != PasswordPlaceholder)
                {
                    var factoryResetPasswordValidator = new FactoryResetPasswordValidator();
                    // A null result from the validator means accepted.
                    if (factoryResetPasswordValidator.Validate(FactoryResetPasswordPlain) == null)
                    {
                        // Each save makes a new salt; salt and hash are stored together so the
                        // password can be checked later.
                        var salt = FactoryResetPasswordService.GenerateSalt();
                        var hashedFactoryresetPassword = FactoryResetPasswordService.HashPassword(FactoryResetPasswordPlain, salt);
                        device.OfflineData.OfflineData.SecuritySettings.FactoryResetSalt = salt;
                        device.OfflineData.OfflineData.SecuritySettings.FactoryResetPassword = hashedFactoryresetPassword;
                    }
                    else
                    {
                        // A rejected password only shows this message. The rest of the save still
                        // runs and the old hash stays in place.
                        messageBoxService.Show("The Factory Reset Password have to be at least 6 characters long.", "Error Factory Reset Password", MessageBoxButton.OK, MessageBoxImage.Error);
                    }
                }

                // Mark device as dirty, so that Backup will run again.
                device.OfflineData.IsDirty = true;
                // Both entities are updated explicitly before the single SaveChanges.
                db.Devices.Update(device);
                db.OfflineData.Update(device.OfflineData);
                db.SaveChanges();
            }

            // Sent after the context is disposed. If this instance is registered, its own
            // OnDeviceChangedMessage receives it and runs RefreshData.
            messenger.Send(new DbDeviceChangedMessage(deviceId, DeviceChangeType.Changed, false));
            // Runs after the save so the license scan sees the license keys just written.
            licenseService.ScanForNewLicensesOnDevice(deviceId);

            // Checked after the license scan so duplicates among the new keys are found.
            if (licenseChecker.RMHasDuplicatedLicense(deviceId))
            {
                IoC.Instance
                    .Get<DuplicatedLicenseKeyDialog>()
                    .Show();
            }
        }
        catch (Exception ex)
        {
            // Any failure above lands here, including a missing device or a null contract; changes
            // are not saved once the failure happens before SaveChanges.
            Log.Error(this, $"Could not update offline data view.", ex);
            messageBoxService.Show($"Error on saving device data. Exception:  {ex.Message}", "Error on saving", MessageBoxButton.OK, MessageBoxImage.Error);
            ErrorOnSavingData = true;
        }
    }

    /// <summary>
    /// Runs once from the constructor. It reads the device record, keeps its contract objects,
    /// builds the display and certificate lists, replaces stored secrets with the placeholder and
    /// fills the theme lists. Failures are logged, shown and recorded in ErrorOnLoadingData.
    /// </summary>
    private void LoadData()
    {
        Log.Debug(this, "Load date from the database.");

        try
        {
            // Set before any property assignment so IsDesktopSharingEnabled does not copy its
            // value into the secure tunnel flag.
            loadingData = true;
            // Used only to learn whether a desktop sharing password exists; the plain text never
            // reaches a property.
            string desktopSharingPasswordPlain = null;

            using (var db = dbProvider.GetDb())
            {
                // First throws when the device is missing; the catch reports it and the properties
                // keep their defaults.
                var device = db.Devices.Include(x => x.OfflineData).First(x => x.Id == deviceId);
                cachedConnectionStatus = device.Status;
                ShellVersion = device.OfflineData.LastShellVersion;
                ServiceVersion = device.OfflineData.LastServiceVersion;
                ComputerName = device.OfflineData.OfflineData.ComputerName;
                ComputerDescription = device.OfflineData.OfflineData.ComputerDescription;
                PrimaryDnsSuffix = device.OfflineData.OfflineData.PrimaryDnsSuffix;

                #region GlobalSettings (Device Manager)

                GlobalSettingsData = device.OfflineData.OfflineData.GlobalSettings;

                #endregion GlobalSettings (Device Manager)

                #region Mouse (Device Manager)

                MouseSettingsData = device.OfflineData.OfflineData.MouseSettings;

                #endregion Mouse (Device Manager)

                #region Keyboard (Device Manager)

                KeyboardSettingsData = device.OfflineData.OfflineData.KeyboardSettings;

                #endregion Keyboard (Device Manager)

                #region Proxy (Device Manager)

                ProxySettingsData = device.OfflineData.OfflineData.ProxySettings;

                #endregion Proxy (Device Manager)

                #region VisuNetcControlCenter (Device Manager)

                VisuNetCCSettingsData = device.OfflineData.OfflineData.VisunetCCSettings;

                #endregion VisuNetcControlCenter (Device Manager)

                #region Secure Tunnel

                SecureTunnelServerData = device.OfflineData.OfflineData.SecureTunnelServerInformation;

                #endregion Secure Tunnel

                #region Shell Theme Data

                ThemeData = device.OfflineData.OfflineData.Theme;

                #endregion Shell Theme Data

                #region Secuirty Settings (Device Manager)

                SecuritySettingsData = device.OfflineData.OfflineData.SecuritySettings;

                #endregion Secuirty Settings (Device Manager)

                // Replaces the collection, so IsProLicenseInstalled depends on OnViewLoaded
                // subscribing afterwards.
                Licenses = new ObservableCollection<string>(device.OfflineData.OfflineData.LicenseKeys);
                NetworkAdapterInfo = GetNetworkAdapterInformationViewModels(device.OfflineData.OfflineData.NetworkAdapterInfo);
                // Runs while loadingData is true, so only the desktop sharing field changes.
                IsDesktopSharingEnabled = device.OfflineData.OfflineData.DesktopSharingEnabled;
                DesktopSharingShareDisplay = device.OfflineData.OfflineData.DesktopSharingScreen;
                AvailableDisplays = device.OfflineData.OfflineData.AvailableDisplays;
                // Keeps the stored bytes so saving without a new password writes the same value
                // back.
                DesktopSharingPasswordEncrypted = Convert.FromBase64String(device.OfflineData.OfflineData.DesktopSharingPassword);
                // Decrypted only so the check after the using block can tell whether a password is
                // set.
                desktopSharingPasswordPlain = AesEncryption.DecryptStringFromBytes(Convert.FromBase64String(device.OfflineData.OfflineData.DesktopSharingPassword));

                // Stored contrast 70 becomes intensity 30 for the UI.
                PrevisEffectIntensity = PrevisEffectIntensityConverter(device.OfflineData.OfflineData.GlobalSettings.PrevisContrast);

                // AvailableDisplays was just assigned this same list, so the merge finds every
                // entry already present and only raises the change notice.
                RefreshDisplays(device.OfflineData.OfflineData.AvailableDisplays);
                // Copies the displays into the observable list the combo box binds to.
                RefreshInternalDisplays();
                // Reading SecureTunnelCertificateList first builds it from the same source list,
                // so this merge adds nothing on load.
                RefreshSecureTunnelCertificateList(device.OfflineData.OfflineData.SecureTunnelServerInformation.CertificateList);
            }

            // With a stored PIN hash, the PIN box shows the placeholder; validation skips the
            // placeholder, so the hash is kept.
            if (!string.IsNullOrEmpty(GlobalSettingsData.PrevisPinHash))
            {
                PrevisPin = PasswordPlaceholder;
            }

            // The backing field is set directly, then the change is raised by hand.
            if (!string.IsNullOrEmpty(desktopSharingPasswordPlain))
            {
                desktopSharingPassword = PasswordPlaceholder;
                RaisePropertyChanged(nameof(DesktopSharingPassword));
            }

            // Shows the placeholder when a factory reset hash is stored. The field is set directly
            // because the setter ignores the placeholder.
            if (!string.IsNullOrEmpty(SecuritySettingsData.FactoryResetPassword))
            {
                factoryResetPasswordPlain = PasswordPlaceholder;
                RaisePropertyChanged(nameof(FactoryResetPasswordPlain));
            }

            // Runs after ThemeData is assigned, since selection matching reads ThemeData's stored
            // file names.
            PopulateThemeLists();
        }
        catch (Exception ex)
        {
            Log.Error(this, $"Could not update offline data view.", ex);
            ErrorOnLoadingData = true;
            messageBoxService.Show($"Error on loading device data. Exception:  {ex.Message}", "Error on loading", MessageBoxButton.OK, MessageBoxImage.Error);
        }
        finally
        {
            // Cleared even on failure, so later user edits get the secure tunnel link again.
            loadingData = false;
        }
    }

    /// <summary>
    /// True only while the last known status is Online; LoadData and RefreshData set that status.
    /// </summary>
    public bool CanPartialRefreshAsync()
    {
        return cachedConnectionStatus == ConnectionStatus.Online;
    }

    /// <summary>
    /// Pulls current data from the running device and merges in only new displays and certificates,
    /// so the user can pick items that appeared on the device. Other settings and edits are left as
    /// they are, and errors are only logged.
    /// </summary>
    [Command]
    public async Task PartialRefreshAsync()
    {
        try
        {
            // The device service is resolved per call for this device id.
            var rmDeviceService = IoC.Instance.Get<RmDeviceServiceLocator>().GetInstance(deviceId);
            DeviceOfflineModel newOfflineData = null;
            var deviceOfflineData = await rmDeviceService.GetDeviceOfflineDataAsync();

            if (deviceOfflineData.OfflineData != null)
            {
                // Converts the received data to the current model form; a null result stops the
                // refresh below.
                newOfflineData = IoC.Instance.Get<ServiceVersionConverter>().UpdateRmShellInformationForProject(deviceOfflineData);
            }
            else
            {
                return;
            }

            if (newOfflineData == null)
            {
                return;
            }

            // Merges add entries by Index or certificate identity and never remove any.
            RefreshDisplays(newOfflineData.OfflineData.AvailableDisplays);
            RefreshInternalDisplays();
            RefreshSecureTunnelCertificateList(newOfflineData.OfflineData.SecureTunnelServerInformation.CertificateList);
            RefreshVisuNetControlCenterCertificates(newOfflineData.OfflineData.VisunetCCSettings.CertificateList);
        }
        catch (Exception ex)
        {
            Log.Error(this, "Could not partial refresh the offline settings.", ex);
        }
    }

    [Command]
    public void OpenAddLicense()
    {
        var addLicenseCommand = IoC.Instance.Get<AddLicenseCommand>();

        // Only version 6.0 is passed as allowed to the license dialog.
        var versionsAllowed = new List<Version>
        {
            new Version(6, 0),
        };
        // The current keys go to the dialog so it can check the new key against them.
        var newLicense = addLicenseCommand.Execute(Licenses.ToList(), versionsAllowed);
        // Null means the dialog gave no license, most likely because it was cancelled, so the list
        // stays unchanged.
        if (newLicense == null)
        {
            Log.Debug(this, "Returned license is null. Dialog maybe canceled.");
            return;
        }

        // Adding raises CollectionChanged, which updates IsProLicenseInstalled while the view is
        // loaded.
        Licenses.Add(newLicense);
    }

    /// <summary>
    /// Sets the desktop sharing password to the value decrypted from VncClientControl.Password. The
    /// setter encrypts it into DesktopSharingPasswordEncrypted for the next save, and the box then
    /// shows the placeholder.
    /// </summary>
    [Command]
    public void DesktopSharingResetPassword()
    {
        DesktopSharingPassword = AesEncryption.DecryptStringFromBytes(VncClientControl.Password);
        // Sets the field after the setter so the plain value is not left displayed.
        desktopSharingPassword = PasswordPlaceholder;
        RaisePropertiesChanged(nameof(DesktopSharingPassword));
    }

    /// <summary>
    /// Rebuilds both image lists with a default entry first, followed by one file entry per stored
    /// name. It then selects the stored wallpaper and logo by FileName, or the default entry when
    /// none matches or ThemeData is null.
    /// </summary>
    private void PopulateThemeLists()
    {
        Log.Debug(this, "Populate Wallpapers and Logo Lists");

        try
        {
            // Cleared rather than replaced, so bound controls keep the same collection instance.
            AvailableWallpapers.Clear();
            var defaultWallpaperItem = new ImageItemDefault();
            AvailableWallpapers.Add(defaultWallpaperItem);
            // Null-conditional calls leave only the default entry when ThemeData or its list is
            // missing.
            ThemeData?.AvailableWallpapers?.ForEach(x => AvailableWallpapers.Add(new ImageItemFile(x)));

            AvailableLogos.Clear();
            var defaultLogoItem = new ImageItemDefault();
            AvailableLogos.Add(defaultLogoItem);
            ThemeData?.AvailableLogos?.ForEach(x => AvailableLogos.Add(new ImageItemFile(x)));

            // Assigned through the setter, so ThemeData.SelectedWallpaper takes the FileName of
            // the chosen item, including a fallback default.
            SelectedWallpaper = AvailableWallpapers.FirstOrDefault(x => string.Equals(x.FileName, ThemeData?.SelectedWallpaper))
                                ?? defaultWallpaperItem;
            SelectedLogo = AvailableLogos.FirstOrDefault(x => string.Equals(x.FileName, ThemeData?.SelectedLogo))
                           ?? defaultLogoItem;
        }
        catch (Exception ex)
        {
            Log.Error(this, "Could not populate image list", ex);

            // On failure, both lists are replaced with empty ones, so no stale entries remain.
            AvailableWallpapers = new ObservableCollection<IImageItem>();
            AvailableLogos = new ObservableCollection<IImageItem>();
        }

        // Raised in both cases, so the view reads the rebuilt or emptied lists and their
        // selections.
        this.RaisePropertiesChanged(nameof(AvailableWallpapers), nameof(AvailableLogos), nameof(SelectedWallpaper), nameof(SelectedLogo));

    }

    private void SetCompatibilityFlags()
    {
        var versionTester = new VersionCapabilityTester(ServiceVersion, ShellVersion);
    }

    /// <summary>
    /// Adds each incoming display whose Index is not already in AvailableDisplays and never removes
    /// any. Example: existing indexes 1 and 2 plus incoming 2 and 3 give 1, 2, 3. AvailableDisplays
    /// must not be null.
    /// </summary>
    private void RefreshDisplays(List<Display> availableDisplaysNew)
    {
        foreach (var displayNew in availableDisplaysNew)
        {
            var found = false;
            foreach (var display in AvailableDisplays)
            {
                if (displayNew.Index == display.Index)
                {
                    found = true;
                }
            }

            if (!found)
            {
                AvailableDisplays.Add(displayNew);
            }
        }

        RaisePropertyChanged(nameof(AvailableDisplays));
    }

    /// <summary>
    /// Adds a copy of each display in AvailableDisplays whose Index is missing from the internal
    /// list. Copies are new Display objects holding only DisplayName and Index.
    /// </summary>
    private void RefreshInternalDisplays()
    {
        foreach (var display in AvailableDisplays)
        {
            var found = false;
            foreach (var internalDisplay in availableDisplaysInternal)
            {
                if (display.Index == internalDisplay.Index)
                {
                    found = true;
                }
            }

            if (!found)
            {
                availableDisplaysInternal.Add(new Display { DisplayName = display.DisplayName, Index = display.Index });
            }
        }

        RaisePropertyChanged(nameof(AvailableDisplaysInternal));
    }

    /// <summary>
    /// Adds incoming certificates not yet in SecureTunnelCertificateList. A certificate matches
    /// when its thumbprint is equal ignoring case and its StoreLocation and StoreName are equal;
    /// for example "AB12" and "ab12" in the same store count as one.
    /// </summary>
    private void RefreshSecureTunnelCertificateList(List<CertificateListItem> certificateListNew)
    {
        foreach (var certificateNew in certificateListNew)
        {
            var found = false;
            foreach (var certificate in SecureTunnelCertificateList)
            {
                if (string.Equals(certificateNew.Thumbprint, certificate.Thumbprint, StringComparison.OrdinalIgnoreCase)
                    && certificateNew.StoreLocation == certificate.StoreLocation
                    && certificateNew.StoreName == certificate.StoreName)
                {
                    found = true;
                }
            }

            if (!found)
            {
                SecureTunnelCertificateList.Add(certificateNew);
            }
        }

        RaisePropertyChanged(nameof(SecureTunnelCertificateList));
    }

    /// <summary>
    /// Same merge as RefreshSecureTunnelCertificateList, applied to VisuNetCCCertificateList with
    /// the same matching rule.
    /// </summary>
    private void RefreshVisuNetControlCenterCertificates(List<CertificateListItem> certificateListNew)
    {
        foreach (var certificateNew in certificateListNew)
        {
            var found = false;
            foreach (var certificate in VisuNetCCCertificateList)
            {
                if (string.Equals(certificateNew.Thumbprint, certificate.Thumbprint, StringComparison.OrdinalIgnoreCase)
                    && certificateNew.StoreLocation == certificate.StoreLocation
                    && certificateNew.StoreName == certificate.StoreName)
                {
                    found = true;
                }
            }

            if (!found)
            {
                VisuNetCCCertificateList.Add(certificateNew);
            }
        }

        RaisePropertyChanged(nameof(VisuNetCCCertificateList));
    }

    /// <summary>
    /// Caps the value at 100, then returns 100 minus it. Examples: 30 gives 70, 150 gives 0.
    /// Applied twice, any value up to 100 comes back unchanged (30 to 70 to 30), which is why load
    /// and save both use it.
    /// </summary>
    protected uint PrevisEffectIntensityConverter(uint previsValue)
    {
        var newValue = previsValue;

        if (newValue > 100)
        {
            newValue = 100;
        }

        var finalValue = 100 - newValue;
        return finalValue;
    }

    private string ValidateComputerName()
    {
        // An empty result means valid; the indexer maps empty to null.
        var validationResult = string.Empty;
        // The checks run in order and the first failure wins. The length check must come before
        // the last-character test, which indexes ComputerName.Length - 1.
        if (ComputerName.ContainsInvalidCharactersForComputerName())
        {
            validationResult = "Computer Name cannot contain the following characters or a space: .\\/:*?\" &lt; &gt;|,~!@#$%^&amp;'(){}_";
        }
        else if (ComputerName.Length < 2)
        {
            // Example: "A" has length 1 and gets this message.
            validationResult = "Computer Name is too short (minimum of 2 characters).";
        }
        else if (ComputerName.Length > 15)
        {
            // Example: a 16-character name gets this message; 15 is still accepted.
            validationResult = "Computer Name is too long (maximum of 15 characters).";
        }
        else if (ComputerName.ContainsAllNumbers())
        {
            validationResult = "Computer Name cannot be all numbers.";
        }
        else if (ComputerName.Length > 0 && !char.IsLetterOrDigit(ComputerName[0]))
        {
            // First character rule is from https://docs.microsoft.com/en-us/troubleshoot/windows-server/identity/naming-conventions-for-computer-domain-site-ou
            validationResult = "Computer Name first character must be alphabetical or numeric.";
        }
        else if (ComputerName[ComputerName.Length - 1] == '-')
        {
            // Last character rule is from https://docs.microsoft.com/en-us/troubleshoot/windows-server/identity/naming-conventions-for-computer-domain-site-ou
            validationResult = "Computer Name last character must not be a minus sign (-).";
        }
        else if (ComputerName.IsReservedComputerNameWord())
        {
            validationResult = "Computer Name is a reserved word.";
        }

        return validationResult;
    }

    /// <summary>
    /// Validates the entered PIN and, if it is valid, stores its hash in GlobalSettingsData right
    /// away. A blank PIN clears the hash, and null or the placeholder changes nothing.
    /// </summary>
    private string SetAndValidatePrevisPin()
    {
        var validationResult = string.Empty;
        // Null or the placeholder means no new PIN was entered, so the stored hash is kept and the
        // result is valid.
        if (PrevisPin != null && PrevisPin != PasswordPlaceholder)
        {
            var previsPinValidator = new SmartScreenSaverPasswordValidator();
            // A non-null result from the validator means rejected; the hash then keeps its
            // previous value.
            if (previsPinValidator.Validate(PrevisPin) != null)
            {
                validationResult = Strings.GeneralSettingsView_PrevisPinInvalid;
            }
            else
            {
                // A blank PIN the validator accepts clears the stored hash.
                if (string.IsNullOrWhiteSpace(PrevisPin))
                {
                    GlobalSettingsData.PrevisPinHash = string.Empty;
                }
                else
                {
                    GlobalSettingsData.PrevisPinHash = PasswordHashingService.HashPassword(PrevisPin);
                }
            }
        }

        return validationResult;
    }

    /// <summary>
    /// Wraps each stored adapter in a view model; a null array would throw, and the exception goes
    /// to LoadData's catch.
    /// </summary>
    private NetworkAdapterInformationViewModel[] GetNetworkAdapterInformationViewModels(NetworkAdapterInformation[] adapters)
    {
        var adapterViewModels = new List<NetworkAdapterInformationViewModel>();
        foreach (var adapter in adapters)
        {
            adapterViewModels.Add(new NetworkAdapterInformationViewModel(adapter));
        }

        return adapterViewModels.ToArray();
    }

    /// <summary>
    /// Exports each adapter view model back to its data form, keeping the order.
    /// </summary>
    private NetworkAdapterInformation[] GetNetworkAdapterInformations(NetworkAdapterInformationViewModel[] adapterViewModels)
    {
        var adapters = new List<NetworkAdapterInformation>();
        foreach (var adapterViewModel in adapterViewModels)
        {
            adapters.Add(adapterViewModel.Export());
        }

        return adapters.ToArray();
    }

    /// <summary>
    /// Decides from license metadata for the given key and shell version whether the key has the
    /// Pro flag.
    /// </summary>
    private bool IsProLicense(string licenseKey)
    {
        // A missing or unparsable ShellVersion falls back to 1.0.0, so the license lookup always
        // gets a version.
        var shellVersionParsed = Version.TryParse(this.ShellVersion, out var result);
        if (!shellVersionParsed)
        {
            result = new Version(1, 0, 0);
        }

        var licenseInfo = LicenseInformationService.GetLicenseInformation(licenseKey, result);
        return licenseInfo.HasFlag(LicenseInfoEnum.ProLicense);
    }

    /// <summary>
    /// Raised for any add, remove or reset in Licenses.
    /// </summary>
    private void LicensesOnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
        RaisePropertyChanged(nameof(IsProLicenseInstalled));
    }

    #region MvvmMessenger

    /// <summary>
    /// Null-conditional calls let this run even when no messenger was resolved; UnregisterMessages
    /// must use the same handlers to detach them.
    /// </summary>
    public void RegisterMessages()
    {
        messenger?.Register<DbProjectChangedMessage>(this, OnProjectLoadedMessage);
        messenger?.Register<DbDeviceChangedMessage>(this, OnDeviceChangedMessage);
    }

    public void UnregisterMessages()
    {
        messenger?.Unregister<DbProjectChangedMessage>(this, OnProjectLoadedMessage);
        messenger?.Unregister<DbDeviceChangedMessage>(this, OnDeviceChangedMessage);
    }

    private void OnDeviceChangedMessage(DbDeviceChangedMessage obj)
    {
        // Only Changed messages for this device trigger a refresh, including the one this instance
        // sends at the end of SaveData.
        if (obj.DeviceId == deviceId && obj.DeviceChangeType == DeviceChangeType.Changed)
        {
            RefreshData();
        }
    }

    /// <summary>
    /// Any project change refreshes status and versions, whatever project or device it concerns.
    /// </summary>
    private void OnProjectLoadedMessage(DbProjectChangedMessage obj)
    {
        RefreshData();
    }

    #endregion
}
