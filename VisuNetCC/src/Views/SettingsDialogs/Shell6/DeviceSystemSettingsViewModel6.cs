/*
 * Backs a settings dialog for one device. It reads the device's cached offline settings from the
 * database into editable properties, exposes them to WPF bindings and writes them back in
 * SaveData. LoadData runs once from the constructor and copies each settings contract by
 * reference, so most edits go straight into those contract objects. A few values are instead
 * converted or held in separate view-side fields until saving: the PREVIS intensity, the
 * passwords, the selected touch and RFID entries, and the display and certificate lists.
 * PartialRefreshAsync asks the connected device for fresh offline data and merges only new
 * displays and certificates into the bound lists. Validation runs through the IDataErrorInfo
 * indexer, which also keeps IsError up to date, and the messenger handlers re-read connection
 * status and versions when the device or project changes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;
using System.Windows;
using DevExpress.Mvvm;
using DevExpress.Mvvm.DataAnnotations;
using DevExpress.Mvvm.POCO;
using Microsoft.EntityFrameworkCore;
using Ninject;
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
using VisuNetCC.Services;
using VisuNetCC.ProfileDialogs.Services;
using VisuNetCC.Views.RMDevices.DataTypes;
using VisuNetCC4.Shared.Helper;
using VisuNetCC4.Shared.Services;
using VisuNetServiceContracts;
using VisuNetServiceContracts.DataContracts;
using VisuNetServiceContracts.DataTypes;

namespace VisuNetCC.Views.SettingsDialogs.Shell6
{
    /// <summary>
    /// The POCOViewModel attribute lets DevExpress generate a subclass through ViewModelSource, in
    /// which virtual properties raise change notifications and methods marked Command become
    /// bindable commands; Create is how an instance is obtained.
    /// </summary>
    [POCOViewModel]
    public class DeviceSystemSettingsViewModel6 : DeviceSystemSettingsBase, IDataErrorInfo, IDbDataAware
    {
        // Password Placeholder: This is shown when the user has already set a password
        public const string PASSWORD_PLACEHOLDER = "(XXXXX)";

        /// <summary>
        /// Key of the device row; every database read and write and the device message filter
        /// select by it.
        /// </summary>
        private readonly int deviceId;
        /// <summary>
        /// Connection status as read at load or by RefreshData; it alone decides whether
        /// PartialRefreshAsync can run.
        /// </summary>
        private ConnectionStatus cachedConnectionStatus;
        /// <summary>
        /// LoadData replaces this collection with the device's keys; OnViewLoaded hooks its
        /// CollectionChanged so that IsProLicenseInstalled is re-evaluated when keys are added.
        /// </summary>
        public virtual ObservableCollection<string> Licenses { get; set; } = new ObservableCollection<string>();

        public virtual ObservableCollection<string> AvailableLanguages { get; set; } = new ObservableCollection<string>();

        public virtual ObservableCollection<TouchTypeInformation> AvailableTouchTypes { get; set; } = new ObservableCollection<TouchTypeInformation>();

        public virtual ObservableCollection<RfidTypeInformation> AvailableRfidReader { get; set; } = new ObservableCollection<RfidTypeInformation>();

        // System Information ---------------------------------------------------------------------
        public bool ErrorOnLoadingData { get; private set; } = false;

        /// <summary>
        /// Set only by the catch in SaveData and not cleared anywhere in this class, so after one
        /// failed save it stays true for the life of this instance.
        /// </summary>
        public bool ErrorOnSavingData { get; private set; } = false;

        public virtual string ComputerName { get; set; }

        public virtual string ComputerDescription { get; set; }

        /// <summary>
        /// ShellVersion and ServiceVersion come from the offline data record; SetCompatibilityFlags
        /// and IsProLicense parse them, so they must be loaded before those run.
        /// </summary>
        public virtual string ShellVersion { get; set; }

        public virtual string ServiceVersion { get; set; }

        public virtual string PrimaryDnsSuffix { get; set; }

        // General Settings -----------------------------------------------------------------------
        public virtual GlobalSettingsDataContract GlobalSettingsData { get; set; }

        /// <summary>
        /// Holds either the placeholder, when a PIN hash already exists, or the plain PIN being
        /// typed; the indexer validates it and, when it passes, writes its hash into
        /// GlobalSettingsData.PrevisPinHash, so the plain PIN itself is never saved.
        /// </summary>
        public virtual string PrevisPin { get; set; }

        /// <summary>
        /// Shown as intensity, which is 100 minus the stored contrast: a stored PrevisContrast of
        /// 30 appears as 70, and SaveData converts back with the same function.
        /// </summary>
        public virtual uint PrevisEffectIntensity { get; set; }

        /// <summary>
        /// True when any license key carries the Pro flag for the current shell version;
        /// notifications come from LicensesOnCollectionChanged, because the POCO proxy only sees
        /// property assignments, not changes inside the collection.
        /// </summary>
        public virtual bool IsProLicenseInstalled => Licenses.Any(IsProLicense);

        /// <summary>
        /// Display list taken directly from the offline data; RefreshDisplays appends to this same
        /// list object.
        /// </summary>
        public virtual List<Display> AvailableDisplays { get; set; }

        /// <summary>
        /// Separate binding list holding copies of the AvailableDisplays entries (name and index
        /// only), so the combo box items are not the objects stored in the database record.
        /// </summary>
        public virtual ObservableCollection<Display> AvailableDisplaysInternal
        {
            get
            {
                // The list is rebuilt lazily when it is missing, or when it is empty while
                // AvailableDisplays holds displays, so a binding read before loading still gets filled.
                if (availableDisplaysInternal == null || (AvailableDisplays != null && AvailableDisplays.Count > 0 && availableDisplaysInternal.Count == 0))
                {
                    availableDisplaysInternal = new ObservableCollection<Display>();
                    // RefreshInternalDisplays works on the backing field, not this property, so
                    // calling it here does not re-enter the getter.
                    RefreshInternalDisplays();
                }

                return availableDisplaysInternal;
            }
        }

        /// <summary>
        /// The three Show properties invert stored Hide flags; a null flag reads as not hidden, so
        /// the item is shown, and any write stores an explicit true or false.
        /// </summary>
        public virtual bool ShowSystemToolsFromOperator
        {
            get => !GlobalSettingsData.HideSystemToolsFromOperator.GetValueOrDefault();
            set
            {
                GlobalSettingsData.HideSystemToolsFromOperator = !value;
            }
        }

        public virtual bool ShowIpAddressFromAboutTile
        {
            get => !GlobalSettingsData.HideIpAddressFromAboutTile.GetValueOrDefault();
            set
            {
                GlobalSettingsData.HideIpAddressFromAboutTile = !value;
            }
        }

        public virtual bool ShowWedgeAppFromOperator
        {
            get => !GlobalSettingsData.HideWedgeAppFromOperator.GetValueOrDefault();
            set
            {
                GlobalSettingsData.HideWedgeAppFromOperator = !value;
            }
        }

        /// <summary>
        /// UseTabTipAsOsk and EnableGlobalTaskBar map directly onto nullable flags; a null stored
        /// value reads as false.
        /// </summary>
        public virtual bool UseTabTipAsOsk
        {
            get => GlobalSettingsData.UseTabTipAsOsk.GetValueOrDefault();
            set
            {
                GlobalSettingsData.UseTabTipAsOsk = value;
            }
        }

        public virtual bool EnableGlobalTaskBar
        {
            get => GlobalSettingsData.EnableGlobalTaskBar.GetValueOrDefault();
            set
            {
                GlobalSettingsData.EnableGlobalTaskBar = value;
            }
        }

        /// <summary>
        /// Set by RefreshTouchScreen to the matching entry; SaveData stores its ViewName, and the
        /// appended None entry has an empty ViewName.
        /// </summary>
        public virtual TouchTypeInformation SelectedTouchScreenView { get; set; }

        /// <summary>
        /// Set by RefreshRfidReader; SaveData stores its Id, so choosing the None entry stores an
        /// empty string.
        /// </summary>
        public virtual RfidTypeInformation SelectedRfidReader { get; set; }

        // Mouse Settings -------------------------------------------------------------------------
        public virtual MouseSettingsDataContracts MouseSettingsData { get; set; }

        public virtual bool LoadMouseSettingsOnShellStart
        {
            get => MouseSettingsData.LoadSettingsOnShellStart;
            set
            {
                // When the flag actually changes, in either direction, the mouse values are first
                // brought into range, so toggling the option corrects stale values; for example
                // CursorSpeed 0 becomes 1 and DoubleClickTime 6000 becomes 5000.
                if (value != MouseSettingsData.LoadSettingsOnShellStart)
                {
                    // Update CursorSpeed
                    int cursorSpeed = CursorSpeed < 1 ? 1 : CursorSpeed;
                    // CursorSpeed ends within 1 to 20.
                    cursorSpeed = cursorSpeed > 20 ? 20 : cursorSpeed;
                    CursorSpeed = cursorSpeed;

                    // Update DoubleClick
                    int doubleClickTime = DoubleClickTime < 200 ? 200 : DoubleClickTime;
                    // DoubleClickTime ends within 200 to 5000.
                    doubleClickTime = doubleClickTime > 5000 ? 5000 : doubleClickTime;
                    DoubleClickTime = doubleClickTime;

                    RaisePropertiesChanged("CursorSpeed", "DoubleClickTime");
                }

                // The flag is written and announced even when it did not change; only the clamping
                // is skipped in that case.
                MouseSettingsData.LoadSettingsOnShellStart = value;
                RaisePropertyChanged("LoadMouseSettingsOnShellStart");
            }
        }

        /// <summary>
        /// CursorSpeed and DoubleClickTime pass straight through to MouseSettingsData with no range
        /// check; only toggling LoadMouseSettingsOnShellStart clamps them.
        /// </summary>
        public virtual int CursorSpeed
        {
            get => MouseSettingsData.CursorSpeed;
            set
            {
                MouseSettingsData.CursorSpeed = value;
                RaisePropertyChanged("CursorSpeed");
            }
        }

        public virtual int DoubleClickTime
        {
            get => MouseSettingsData.DoubleClickTime;
            set
            {
                MouseSettingsData.DoubleClickTime = value;
                RaisePropertyChanged("DoubleClickTime");
            }
        }

        // Keyboard Settings ----------------------------------------------------------------------
        public virtual KeyboardSettingsDataContract KeyboardSettingsData { get; set; }

        // Proxy Settings -------------------------------------------------------------------------
        public virtual ProxySettingsDataContract ProxySettingsData { get; set; }

        // VisuNetCC Software Settings ------------------------------------------------------------
        public virtual VisunetCCSettingsDataContract VisuNetCCSettingsData { get; set; }

        // Network Settings -----------------------------------------------------------------------
        public virtual NetworkAdapterInformationViewModel[] NetworkAdapterInfo { get; set; }

        // Desktop Sharing Settings ---------------------------------------------------------------
        public virtual bool IsDesktopSharingEnabled
        {
            get => isDesktopSharingEnabled;
            set
            {
                SetProperty(ref isDesktopSharingEnabled, value);

                // While LoadData is running the value is only stored. After loading, switching
                // desktop sharing on or off also switches the secure tunnel service to the same
                // value, so user edits keep the two in step while the stored tunnel flag survives
                // the load.
                if (!loadingData)
                {
                    SecureTunnelServiceEnabled = value;
                }
            }
        }

        /// <summary>
        /// Index of the shared display as stored in the offline data; the fallback "Share all
        /// displays" entry below maps to 0.
        /// </summary>
        public virtual int DesktopSharingShareDisplay { get; set; }

        public virtual Display DesktopSharingShareDisplayInternal
        {
            get
            {
                // Looks up the internal display whose Index equals the stored index. When none
                // matches, a new "Share all displays" entry with Index 0 is built on each read,
                // while DesktopSharingShareDisplay keeps its value until the user makes a
                // selection.
                Display desktopSharingShareDisplayNew = AvailableDisplaysInternal.FirstOrDefault(d => d.Index == DesktopSharingShareDisplay);
                if (desktopSharingShareDisplayNew == null)
                {
                    desktopSharingShareDisplayNew = new Display
                                                        {
                                                            DisplayName = "Share all displays",
                                                            Index = 0
                                                        };
                }

                return desktopSharingShareDisplayNew;
            }
            set
            {
                // A null selection is ignored, so the stored index only changes when a real entry
                // is chosen; the index is what SaveData persists, and the backing field only
                // drives the change notification.
                if (value != null)
                {
                    DesktopSharingShareDisplay = value.Index;
                    SetProperty(ref desktopSharingShareDisplayInternal, value);
                }
            }
        }

        public virtual string DesktopSharingPassword
        {
            get => desktopSharingPassword;
            set
            {
                // Null and the placeholder shown after loading are ignored, so the stored
                // encrypted password stays untouched until a real value is typed; any other value,
                // including an empty string, is encrypted at once into
                // DesktopSharingPasswordEncrypted, which SaveData writes.
                if (value != null && value != PASSWORD_PLACEHOLDER)
                {
                    DesktopSharingPasswordEncrypted = passwordEncryptionService.Encrypt(value);
                    SetProperty(ref desktopSharingPassword, value);
                }
            }
        }

        public virtual bool DesktopSharingPasswordIsEnabled { get; set; }

        /// <summary>
        /// Encrypted form that SaveData persists; LoadData fills it from the database and the
        /// password setter replaces it.
        /// </summary>
        public string DesktopSharingPasswordEncrypted { get; set; } = string.Empty;

        // Secure Tunnel Service Settings ---------------------------------------------------------
        public virtual SecureTunnelServerDataContract SecureTunnelServerData { get; set; }

        /// <summary>
        /// Also announces SecureTunnelCertificateListIsEnabled, which depends on this flag.
        /// </summary>
        public virtual bool SecureTunnelServiceEnabled
        {
            get => SecureTunnelServerData.SecureTunnelServiceEnabled;
            set
            {
                SecureTunnelServerData.SecureTunnelServiceEnabled = value;
                RaisePropertiesChanged("SecureTunnelServiceEnabled", "SecureTunnelCertificateListIsEnabled");
            }
        }

        /// <summary>
        /// Likewise announces SecureTunnelCertificateListIsEnabled, which is false whenever the
        /// default certificate is used.
        /// </summary>
        public virtual bool SecureTunnelUseDefaultCertificate
        {
            get => SecureTunnelServerData.UseDefaultCertificate;
            set
            {
                SecureTunnelServerData.UseDefaultCertificate = value;
                RaisePropertiesChanged("SecureTunnelUseDefaultCertificate", "SecureTunnelCertificateListIsEnabled");
            }
        }

        /// <summary>
        /// Built once from SecureTunnelServerData.CertificateList on first read and then cached;
        /// later additions come only through RefreshSecureTunnelCertificateList, and SaveData
        /// writes the collection's contents back into the contract.
        /// </summary>
        public virtual ObservableCollection<CertificateListItem> SecureTunnelCertificateList
        {
            get
            {
                if (secureTunnelCertificateList != null)
                {
                    return secureTunnelCertificateList;
                }

                secureTunnelCertificateList = new ObservableCollection<CertificateListItem>();

                foreach (CertificateListItem certificateListItem in SecureTunnelServerData.CertificateList)
                {
                    secureTunnelCertificateList.Add(certificateListItem);
                }

                return secureTunnelCertificateList;
            }

            set => SetProperty(ref secureTunnelCertificateList, value);
        }

        public virtual CertificateListItem SelectedSecureTunnelCertificateListItem
        {
            get
            {
                // While nothing is selected, the list is searched for the item whose thumbprint
                // equals the stored one, ignoring case. The loop does not stop early, so with
                // duplicate thumbprints the last match wins; with no match the result stays null
                // and the search repeats on the next read.
                if (selectedSecureTunnelCertificateListItem == null)
                {
                    foreach (CertificateListItem certificateListItem in SecureTunnelCertificateList)
                    {
                        if (string.Equals(certificateListItem.Thumbprint, SecureTunnelServerData.CertificateThumbprint, StringComparison.OrdinalIgnoreCase))
                        {
                            selectedSecureTunnelCertificateListItem = certificateListItem;
                        }
                    }
                }

                return selectedSecureTunnelCertificateListItem;
            }

            set
            {
                // The contract is updated only when the thumbprint (ignoring case), the store
                // location value or the store name value differs; the item is then stored as the
                // current selection.
                if (!string.Equals(value.Thumbprint, SecureTunnelServerData.CertificateThumbprint, StringComparison.OrdinalIgnoreCase) ||
                    value.StoreLocationValue != SecureTunnelServerData.CertificateStoreLocation ||
                    value.StoreNameValue != SecureTunnelServerData.CertificateStoreName)
                {
                    SecureTunnelServerData.CertificateThumbprint = value.Thumbprint;
                    SecureTunnelServerData.CertificateStoreLocation = value.StoreLocationValue;
                    SecureTunnelServerData.CertificateStoreName = value.StoreNameValue;
                }

                SetProperty(ref selectedSecureTunnelCertificateListItem, value);
            }
        }

        /// <summary>
        /// Enabled only when the tunnel service is on and the default certificate is not in use;
        /// for example service on with the default certificate gives false.
        /// </summary>
        public virtual bool SecureTunnelCertificateListIsEnabled => SecureTunnelServerData.SecureTunnelServiceEnabled && !SecureTunnelUseDefaultCertificate;

        // Theme Settings -------------------------------------------------------------------------
        public virtual ThemeDataContract ThemeData { get; internal set; }

        /// <summary>
        /// Writes the chosen item's FileName into ThemeData when theme data exists, so the choice
        /// is saved with ThemeData; the item is dereferenced, so a non-null item is required.
        /// </summary>
        public virtual IImageItem SelectedWallpaper
        {
            get => selectedWallpaper;
            set
            {
                if (ThemeData != null)
                {
                    ThemeData.SelectedWallpaper = value.FileName;
                }

                SetProperty(ref selectedWallpaper, value, () => SelectedWallpaper);
            }
        }

        /// <summary>
        /// Same as SelectedWallpaper, writing the logo's FileName into ThemeData.SelectedLogo.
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

        /// <summary>
        /// After a successful PopulateThemeLists the first entry is the default item, followed by
        /// one file item for each wallpaper name in ThemeData.
        /// </summary>
        public virtual ObservableCollection<IImageItem> AvailableWallpapers { get; set; } = new ObservableCollection<IImageItem>();

        public virtual ObservableCollection<IImageItem> AvailableLogos { get; set; } = new ObservableCollection<IImageItem>();

        // Security Settings ----------------------------------------------------------------------
        public virtual SecuritySettingsDataContract SecuritySettingsData { get; set; }

        /// <summary>
        /// Holds the placeholder when a factory reset password hash already exists, otherwise the
        /// text the user typed; the setter ignores null and the placeholder, and SaveData hashes
        /// any other value with a fresh salt.
        /// </summary>
        public virtual string FactoryResetPasswordPlain
        {
            get => factoryResetPasswordPlain;
            set
            {
                if (value != null && value != PASSWORD_PLACEHOLDER)
                {
                    SetProperty(ref factoryResetPasswordPlain, value);
                }
            }
        }

        /// <summary>
        /// Writes and notifies only on an actual change.
        /// </summary>
        public virtual bool VisuNetCCUseDefaultCertificate
        {
            get => VisuNetCCSettingsData.UseDefaultCertificate;
            set
            {
                if (value != VisuNetCCSettingsData.UseDefaultCertificate)
                {
                    VisuNetCCSettingsData.UseDefaultCertificate = value;
                    RaisePropertiesChanged("VisuNetCCUseDefaultCertificate");
                }
            }
        }

        /// <summary>
        /// Built lazily like the secure tunnel list; missing settings or a missing certificate list
        /// is logged and yields an empty collection, which is then cached and returned on later
        /// reads.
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
                    return visuNetCCCertificateList;
                }

                foreach (CertificateListItem certificateListItem in VisuNetCCSettingsData.CertificateList)
                {
                    visuNetCCCertificateList.Add(certificateListItem);
                }

                return visuNetCCCertificateList;
            }

            set => SetProperty(ref visuNetCCCertificateList, value);
        }

        public virtual CertificateListItem SelectedVisuNetCCCertificateListItem
        {
            get
            {
                // Same search as the secure tunnel selection: the last match by thumbprint,
                // ignoring case, wins, and with no match the value stays null.
                if (selectedVisuNetCCCertificateListItem == null)
                {
                    foreach (CertificateListItem certificateListItem in VisuNetCCCertificateList)
                    {
                        if (string.Equals(certificateListItem.Thumbprint, VisuNetCCSettingsData.CertificateThumbprint, StringComparison.OrdinalIgnoreCase))
                        {
                            selectedVisuNetCCCertificateListItem = certificateListItem;
                        }
                    }
                }

                return selectedVisuNetCCCertificateListItem;
            }

            set
            {
                // This comparison uses StoreLocation and StoreName; with the null-conditional
                // reads, a missing VisuNetCCSettingsData counts as a difference.
                if (!string.Equals(value.Thumbprint, VisuNetCCSettingsData?.CertificateThumbprint, StringComparison.OrdinalIgnoreCase)
                    || value.StoreLocation != VisuNetCCSettingsData?.CertificateStoreLocation
                    || value.StoreName != VisuNetCCSettingsData?.CertificateStoreName)
                {
                    VisuNetCCSettingsData.CertificateThumbprint = value.Thumbprint;
                    VisuNetCCSettingsData.CertificateStoreLocation = value.StoreLocation;
                    VisuNetCCSettingsData.CertificateStoreName = value.StoreName;
                }

                SetProperty(ref selectedVisuNetCCCertificateListItem, value);
            }
        }

        // Compatibility Settings -----------------------------------------------------------------
        public virtual bool ShowDisableSelectedTouch { get; protected set; }

        /// <summary>
        /// Controls the visibility of the Password Policy Settings shown in the dialog.
        /// Set here rather than in base class so we can use the version comparison code.
        /// </summary>
        public virtual bool ShowPasswordPolicySettings { get; protected set; }

        /// <summary>
        /// True when no RFID reader is stored; saving with the None entry selected stores an empty
        /// Id, which makes this true.
        /// </summary>
        public virtual bool ShowRfidReaderTypeDisabledHint => string.IsNullOrEmpty(GlobalSettingsData.SelectedRfidReader);

        /// <summary>
        /// Recomputed by the indexer on every validation call from all recorded field states.
        /// </summary>
        public override bool IsError { get; set; }

        // Shared services ------------------------------------------------------------------------
        private readonly IDbProvider dbProvider;

        /// <summary>
        /// Used both to announce saved device changes and to receive device and project change
        /// messages.
        /// </summary>
        private readonly IMessenger messenger;

        private readonly IMessageBoxService messageBoxService;

        private readonly ILicenseService licenseService;

        private readonly LicenseChecker licenseChecker;

        private readonly IPasswordEncryptionService passwordEncryptionService;

        private readonly IDialogService dialogService;

        /// <summary>
        /// Validation state keyed by the column name passed to the indexer; an entry is true when
        /// the last validation of that field returned an error, and IsError is true while any entry
        /// is true.
        /// </summary>
        protected readonly Dictionary<string, bool> IsInvalid = new Dictionary<string, bool>();

        // Desktop Sharing Settings ---------------------------------------------------------------
        private ObservableCollection<Display> availableDisplaysInternal = new ObservableCollection<Display>();
        /// <summary>
        /// Only feeds SetProperty for notifications; the getter derives the display from
        /// DesktopSharingShareDisplay instead.
        /// </summary>
        private Display desktopSharingShareDisplayInternal;
        private ObservableCollection<CertificateListItem> secureTunnelCertificateList;
        private CertificateListItem selectedSecureTunnelCertificateListItem;
        private bool isDesktopSharingEnabled;
        /// <summary>
        /// True only while LoadData runs; IsDesktopSharingEnabled reads it so the loaded value is
        /// not mirrored into the tunnel setting.
        /// </summary>
        private bool loadingData;

        // Security Settings ----------------------------------------------------------------------
        private ObservableCollection<CertificateListItem> visuNetCCCertificateList;
        private CertificateListItem selectedVisuNetCCCertificateListItem;

        private string factoryResetPasswordPlain;
        /// <summary>
        /// Text shown in the password box; after loading, the actual secret exists only as
        /// DesktopSharingPasswordEncrypted.
        /// </summary>
        private string desktopSharingPassword;
        private IImageItem selectedWallpaper;
        private IImageItem selectedLogo;

        /// <summary>
        /// Protected, so instances come from Create, which builds the notifying subclass.
        /// </summary>
        protected DeviceSystemSettingsViewModel6(int deviceId, IDialogService dialogService)
        {
            this.deviceId = deviceId;
            this.dialogService = dialogService;

            // Initialize Services
            this.dbProvider = IoC.Instance.Get<IDbProvider>();
            this.messenger = IoC.Instance.Get<IMessenger>();
            this.messageBoxService = IoC.Instance.Get<IMessageBoxService>();
            this.licenseService = IoC.Instance.Get<ILicenseService>();
            this.licenseChecker = IoC.Instance.Get<LicenseChecker>();
            this.passwordEncryptionService = IoC.Instance.Get<IPasswordEncryptionService>();

            // Loading must come first, because SetCompatibilityFlags reads ShellVersion and
            // ServiceVersion, which LoadData fills; if loading fails they stay null and the flags
            // are computed from those nulls.
            LoadData();
            SetCompatibilityFlags();
        }

        public static DeviceSystemSettingsViewModel6 Create(int deviceId, IDialogService dialogService)
        {
            // ViewModelSource.Create builds the runtime subclass, so virtual properties notify
            // bindings and Command methods become commands; calling the constructor directly would
            // give neither.
            return ViewModelSource.Create(() => new DeviceSystemSettingsViewModel6(deviceId, dialogService));
        }

        // Model Methods --------------------------------------------------------------------------

        public void OnViewLoaded()
        {
            // LoadData replaced the Licenses collection in the constructor, before any view loads,
            // so this handler is attached to the collection actually shown.
            Log.Debug(this, "OnViewLoaded()");
            Licenses.CollectionChanged += LicensesOnCollectionChanged;
        }

        public void OnViewUnloaded()
        {
            // Detaches from the same collection so it no longer holds a reference to this view
            // model.
            Log.Debug(this, "OnViewUnloaded()");
            Licenses.CollectionChanged -= LicensesOnCollectionChanged;
        }

        // --------------------------------------------------------------------------
        public override void SaveData()
        {
            // Re-reads the device row, overwrites every settings section of its offline data with
            // this view model's objects and converted values, flags the record and saves, then
            // notifies the rest of the application and re-checks licenses. Any exception inside,
            // including a missing row, is logged and shown and sets ErrorOnSavingData.
            Log.Debug(this, "Save date into the database.");

            try
            {
                using (Db.Db db = this.dbProvider.GetDb())
                {
                    // First throws when no row with this id exists, which lands in the catch
                    // below.
                    DeviceModel device = db.Devices.Include(x => x.OfflineData).First(x => x.Id == this.deviceId);

                    device.OfflineData.OfflineData.ComputerName = this.ComputerName;
                    device.OfflineData.OfflineData.ComputerDescription = this.ComputerDescription;
                    device.OfflineData.OfflineData.PrimaryDnsSuffix = this.PrimaryDnsSuffix;
                    device.OfflineData.OfflineData.GlobalSettings = this.GlobalSettingsData;
                    device.OfflineData.OfflineData.MouseSettings = this.MouseSettingsData;
                    device.OfflineData.OfflineData.KeyboardSettings = this.KeyboardSettingsData;
                    device.OfflineData.OfflineData.ProxySettings = this.ProxySettingsData;
                    device.OfflineData.OfflineData.VisunetCCSettings = this.VisuNetCCSettingsData;
                    device.OfflineData.OfflineData.SecureTunnelServerInformation = this.SecureTunnelServerData;

                    // Update Secure Tunnel certificate list from ObservableCollection
                    device.OfflineData.OfflineData.SecureTunnelServerInformation.CertificateList = this.SecureTunnelCertificateList.ToList();

                    device.OfflineData.OfflineData.Theme = this.ThemeData;
                    device.OfflineData.OfflineData.SecuritySettings = this.SecuritySettingsData;

                    // Adapter view models are converted back with Export, keeping their order.
                    device.OfflineData.OfflineData.NetworkAdapterInfo = this.GetNetworkAdapterInformations(this.NetworkAdapterInfo);

                    device.OfflineData.OfflineData.LicenseKeys = this.Licenses.ToArray();
                    device.OfflineData.OfflineData.DesktopSharingEnabled = this.IsDesktopSharingEnabled;
                    device.OfflineData.OfflineData.DesktopSharingScreen = this.DesktopSharingShareDisplay;
                    // Stored encrypted; the plain desktop sharing password never reaches the
                    // database.
                    device.OfflineData.OfflineData.DesktopSharingPassword = this.DesktopSharingPasswordEncrypted;

                    // Host Settings | General - PREVIS Contrast Change in the DB
                    device.OfflineData.OfflineData.GlobalSettings.PrevisContrast = this.PrevisEffectIntensityConverter(this.PrevisEffectIntensity);
                    // Null selections store null, while the None entries store an empty string.
                    device.OfflineData.OfflineData.GlobalSettings.SelectedTouchScreenView = this.SelectedTouchScreenView?.ViewName;
                    device.OfflineData.OfflineData.GlobalSettings.SelectedRfidReader = this.SelectedRfidReader?.Id;


                    // Factory Reset Password
                    if (this.FactoryResetPasswordPlain != null && this.FactoryResetPasswordPlain != PASSWORD_PLACEHOLDER)
                    {
                        // The validator returns null for an acceptable password.
                        if (new FactoryResetPasswordValidator().Validate(this.FactoryResetPasswordPlain) == null)
                        {
                            string salt = FactoryResetPasswordService.GenerateSalt();
                            string hashedPassword = FactoryResetPasswordService.HashPassword(this.FactoryResetPasswordPlain, salt);

                            device.OfflineData.OfflineData.SecuritySettings.FactoryResetSalt = salt;
                            device.OfflineData.OfflineData.SecuritySettings.FactoryResetPassword = hashedPassword;
                        }
                        else
                        {
                            // An invalid password only shows a message; the save carries on, and
                            // all other settings are written with the previous hash and salt.
                            this.messageBoxService.ShowMessage("The Factory Reset Password have to be at least 6 characters long.", "Error Factory Reset Password", MessageButton.OK, MessageIcon.Error);
                        }
                    }

                    // The offline record is flagged as dirty, and both entities are marked as
                    // updated before SaveChanges writes them.
                    device.OfflineData.IsDirty = true;
                    db.Devices.Update(device);
                    db.OfflineData.Update(device.OfflineData);
                    db.SaveChanges();
                }

                // send save message to the system
                this.messenger.Send(new DbDeviceChangedMessage(this.deviceId, DeviceChangeType.Changed, false));

                // Scan for new licenses on the device and see if there are any dupes
                this.licenseService.ScanForNewLicensesOnDevice(this.deviceId);

                // Runs after the save and the license scan for this device; when duplicates are
                // reported, the dialog is resolved from the container and shown.
                if (this.licenseChecker.RMHasDuplicatedLicense(this.deviceId))
                {
                    IoC.Instance.Get<DuplicatedLicenseKeyDialog>().Show();
                }
            }
            catch (Exception e)
            {
                Log.Error(this, "Could not update offline data view.", e);
                this.messageBoxService.ShowMessage("Error on saving device data. Exception:  " + e.Message, "Error on saving", MessageButton.OK, MessageIcon.Error);
                // Set after the error message has been shown.
                this.ErrorOnSavingData = true;
            }
        }

        // --------------------------------------------------------------------------
        private void LoadData()
        {
            // Reads the device row once and fills every property, collection and placeholder from
            // its offline data; the constructor is its only caller. Any exception, including a
            // missing row, sets ErrorOnLoadingData and shows a message, and the properties after
            // the failing step stay unset.
            Log.Debug(this, "Load date from the database.");

            try
            {
                // Set inside the try so that the finally block always clears it, even on failure.
                this.loadingData = true;
                // Declared outside the using block so the placeholder decision can be made after
                // the database context is disposed.
                string desktopSharingPasswordPlain = null;

                using (Db.Db db = this.dbProvider.GetDb())
                {
                    DeviceModel deviceModel = db.Devices.Include(x => x.OfflineData).First(x => x.Id == this.deviceId);

                    this.cachedConnectionStatus = deviceModel.Status;
                    this.ShellVersion = deviceModel.OfflineData.LastShellVersion;
                    this.ServiceVersion = deviceModel.OfflineData.LastServiceVersion;
                    this.ComputerName = deviceModel.OfflineData.OfflineData.ComputerName;
                    this.ComputerDescription = deviceModel.OfflineData.OfflineData.ComputerDescription;
                    this.PrimaryDnsSuffix = deviceModel.OfflineData.OfflineData.PrimaryDnsSuffix;
                    this.GlobalSettingsData = deviceModel.OfflineData.OfflineData.GlobalSettings;
                    this.MouseSettingsData = deviceModel.OfflineData.OfflineData.MouseSettings;
                    this.KeyboardSettingsData = deviceModel.OfflineData.OfflineData.KeyboardSettings;
                    this.ProxySettingsData = deviceModel.OfflineData.OfflineData.ProxySettings;
                    this.VisuNetCCSettingsData = deviceModel.OfflineData.OfflineData.VisunetCCSettings;
                    this.SecureTunnelServerData = deviceModel.OfflineData.OfflineData.SecureTunnelServerInformation;
                    this.ThemeData = deviceModel.OfflineData.OfflineData.Theme;
                    this.SecuritySettingsData = deviceModel.OfflineData.OfflineData.SecuritySettings;
                    // A new collection replaces the empty one from the initializer, which is why
                    // the CollectionChanged hook is attached later, in OnViewLoaded.
                    this.Licenses = new ObservableCollection<string>(deviceModel.OfflineData.OfflineData.LicenseKeys);
                    this.NetworkAdapterInfo = this.GetNetworkAdapterInformationViewModels(deviceModel.OfflineData.OfflineData.NetworkAdapterInfo);
                    // Runs while loadingData is true, so the tunnel flag loaded just above is left
                    // as stored.
                    this.IsDesktopSharingEnabled = deviceModel.OfflineData.OfflineData.DesktopSharingEnabled;
                    this.DesktopSharingShareDisplay = deviceModel.OfflineData.OfflineData.DesktopSharingScreen;
                    this.AvailableDisplays = deviceModel.OfflineData.OfflineData.AvailableDisplays;

                    this.DesktopSharingPasswordEncrypted = deviceModel.OfflineData.OfflineData.DesktopSharingPassword;
                    // The decrypted text only decides whether the placeholder is shown and is not
                    // kept.
                    desktopSharingPasswordPlain = this.passwordEncryptionService.Decrypt(deviceModel.OfflineData.OfflineData.DesktopSharingPassword);

                    // Host Settings | General - PREVIS Contrast Change in the UI
                    this.PrevisEffectIntensity = this.PrevisEffectIntensityConverter(deviceModel.OfflineData.OfflineData.GlobalSettings.PrevisContrast);

                    // Refresh Internal Collections
                    this.RefreshDisplays(deviceModel.OfflineData.OfflineData.AvailableDisplays);
                    // Adds copies of the loaded displays to the internal binding list, skipping
                    // indexes already present.
                    this.RefreshInternalDisplays();
                    // Merges the stored tunnel certificates into the list built lazily from the
                    // same contract, adding only entries not matched by thumbprint, store location
                    // and store name.
                    this.RefreshSecureTunnelCertificateList(deviceModel.OfflineData.OfflineData.SecureTunnelServerInformation.CertificateList);
                    // Touch and RFID lists are rebuilt from the device's types, and the stored
                    // selections are matched against them.
                    this.RefreshTouchScreen(deviceModel.OfflineData.OfflineData.GlobalSettings.AvailableTouchTypes, deviceModel.OfflineData.OfflineData.GlobalSettings.SelectedTouchScreenView);
                    this.RefreshRfidReader(deviceModel.OfflineData.OfflineData.GlobalSettings.AvailableRfidReader, deviceModel.OfflineData.OfflineData.GlobalSettings.SelectedRfidReader);
                }

                // Show PIN placeholder if a PIN is set
                if (!string.IsNullOrEmpty(this.GlobalSettingsData.PrevisPinHash))
                {
                    // Only a placeholder is shown; the stored hash stays untouched until a new PIN
                    // passes validation.
                    this.PrevisPin = PASSWORD_PLACEHOLDER;
                }

                // Show Password placeholder when Desktop Sharing password is not empty
                if (!string.IsNullOrEmpty(desktopSharingPasswordPlain))
                {
                    // The setter ignores the placeholder, so the field is written directly and the
                    // change is announced by hand; DesktopSharingPasswordEncrypted keeps the
                    // loaded value.
                    this.desktopSharingPassword = PASSWORD_PLACEHOLDER;
                    this.RaisePropertyChanged("DesktopSharingPassword");
                }


                if (!string.IsNullOrEmpty(this.SecuritySettingsData.FactoryResetPassword))
                {
                    // The same approach for the factory reset password, where a non-empty stored
                    // hash is enough to show the placeholder.
                    this.factoryResetPasswordPlain = PASSWORD_PLACEHOLDER;
                    RaisePropertyChanged("FactoryResetPasswordPlain");
                }

                // Runs after ThemeData is assigned, since the image lists and selections are taken
                // from it.
                this.PopulateThemeLists();
            }
            catch (Exception e)
            {
                Log.Error(this, "Could not update offline data view.", e);
                this.ErrorOnLoadingData = true;
                this.messageBoxService.ShowMessage("Error on loading device data. Exception:  " + e.Message, "Error on loading", MessageButton.OK, MessageIcon.Error);
            }
            finally
            {
                // Cleared here so that later user edits to desktop sharing again update the tunnel
                // flag.
                this.loadingData = false;
            }
        }

        // Commands -------------------------------------------------------------------------------
        public bool CanPartialRefreshAsync() => this.cachedConnectionStatus == ConnectionStatus.Online;

        /// <summary>
        /// DevExpress pairs CanPartialRefreshAsync with this command by name, so the command is
        /// enabled only while the cached status is Online; RefreshData updates that status.
        /// </summary>
        [Command]
        public async Task PartialRefreshAsync()
        {
            // Fetches current offline data from this device's service instance and merges new
            // displays and certificates into the bound lists; stored settings are not replaced,
            // and any failure is only logged.
            try
            {
                // Get the offline data cache from the device
                RmDeviceService rmDeviceService = IoC.Instance.Get<RmDeviceServiceLocator>().GetInstance(this.deviceId);
                DeviceOfflineModel deviceOfflineModel = null;
                DeviceOfflineModel offlineData = await rmDeviceService.GetDeviceOfflineDataAsync();

                // if there is any offline data it means the data has successfully been read from the Shell
                if (offlineData.OfflineData != null)
                {
                    // add the shell version to the device model
                    deviceOfflineModel = IoC.Instance.Get<ServiceVersionConverter>().UpdateRmShellInformationForProject(offlineData);
                }
                else
                {

                    // Returns without changes when the device sent no offline data.
                    return;
                }

                // if the updated OfflineData is not present you cannot continue
                if (deviceOfflineModel == null)
                {
                    // Also stops quietly when the version converter yields no model.
                    return;
                }

                // Refresh Internal Collections
                this.RefreshDisplays(deviceOfflineModel.OfflineData.AvailableDisplays);
                this.RefreshInternalDisplays();
                // Only the lists are extended here; selections and other settings keep their
                // current values.
                this.RefreshSecureTunnelCertificateList(deviceOfflineModel.OfflineData.SecureTunnelServerInformation.CertificateList);
                this.RefreshVisuNetControlCenterCertificates(deviceOfflineModel.OfflineData.VisunetCCSettings.CertificateList);
            }
            catch (Exception e)
            {
                Log.Error(this, "Could not partial refresh the offline settings.", e);
            }
        }

        [Command]
        public void OpenAddLicense()
        {
            List<Version> minimumVersions = new List<Version>() { new Version(6, 0) };
            string licenseResult = IoC.Instance.Get<AddLicenseCommand>().Execute(this.Licenses.ToList(), minimumVersions);

            // A null result means no key was returned, so nothing is added; otherwise the new key
            // is appended, which raises CollectionChanged and, while the view is loaded, refreshes
            // IsProLicenseInstalled.
            if (licenseResult == null)
            {
                Log.Debug(this, "Returned license is null. Dialog maybe canceled.");
                return;
            }

            this.Licenses.Add(licenseResult);
        }

        [Command]
        public void ApplyWindowsDefaults()
        {
            // A deep copy is stored so that later edits in the dialog do not change the shared
            // default object.
            this.SecuritySettingsData.PasswordPolicy = DataContractCopier.GetDeepCopy(Constants.WindowsDefault);

            // changed the view data reference, so tell the bindings that their view updated
            this.RaisePropertyChanged(nameof(this.SecuritySettingsData));
        }

        [Command]
        public void ApplyMicrosoftSecurityBaseline()
        {
            // Deep-copied for the same reason, so the baseline object stays unchanged.
            this.SecuritySettingsData.PasswordPolicy = DataContractCopier.GetDeepCopy(Constants.SecurityBaseline);

            // changed the view data reference, so tell the bindings that their view updated
            this.RaisePropertyChanged(nameof(this.SecuritySettingsData));
        }

        [Command]
        public void DesktopSharingResetPassword()
        {
#pragma warning disable SS023 // AES is used to setup a Desktop Sharing connection with RealVNC
            // The setter encrypts the decrypted default into DesktopSharingPasswordEncrypted; the
            // next line then replaces the shown text with the placeholder, so the password itself
            // is not displayed.
            this.DesktopSharingPassword = AesEncryption.DecryptStringFromBytes(VncClientControl.Password);
#pragma warning restore SS023 // AES is used to setup a Desktop Sharing connection with RealVNC

            this.desktopSharingPassword = PASSWORD_PLACEHOLDER;
            this.RaisePropertiesChanged("DesktopSharingPassword");
        }

        // Methods --------------------------------------------------------------------------------
        private void PopulateThemeLists()
        {
            // Rebuilds both image lists with a default entry first, followed by the names from
            // ThemeData, then selects the entries matching the stored names and falls back to the
            // defaults. On failure both lists are replaced by empty collections, and the change is
            // announced in either case.
            Log.Debug(this, "Populate Wallpapers and Logo Lists");

            try
            {
                // Wallpapers
                this.AvailableWallpapers.Clear();

                ImageItemDefault defaultWallpaper = new ImageItemDefault();
                this.AvailableWallpapers.Add(defaultWallpaper);

                this.ThemeData?.AvailableWallpapers?.ForEach(x =>
                {
                    this.AvailableWallpapers.Add(new ImageItemFile(x));
                });

                // Logos
                this.AvailableLogos.Clear();

                ImageItemDefault defaultLogo = new ImageItemDefault();
                this.AvailableLogos.Add(defaultLogo);

                this.ThemeData?.AvailableLogos?.ForEach(x =>
                {
                    this.AvailableLogos.Add(new ImageItemFile(x));
                });

                // Selecting goes through the setter, which writes the chosen FileName back into
                // ThemeData, so a stored name missing from the list is replaced by the default
                // item's name.
                this.SelectedWallpaper = this.AvailableWallpapers.FirstOrDefault(x => string.Equals(x.FileName, this.ThemeData?.SelectedWallpaper)) ?? defaultWallpaper;
                this.SelectedLogo = this.AvailableLogos.FirstOrDefault(x => string.Equals(x.FileName, this.ThemeData?.SelectedLogo)) ?? defaultLogo;
            }
            catch (Exception e)
            {
                Log.Error(this, "Could not populate image list", e);
                this.AvailableWallpapers = new ObservableCollection<IImageItem>();
                this.AvailableLogos = new ObservableCollection<IImageItem>();
            }

            this.RaisePropertiesChanged("AvailableWallpapers", "AvailableLogos", "SelectedWallpaper", "SelectedLogo");
        }

        private void SetCompatibilityFlags()
        {
            // Derives feature visibility from the loaded service and shell versions; the flags are
            // computed once, in the constructor, and RefreshData does not recompute them.
            VersionCapabilityTester versionCapability = new VersionCapabilityTester(this.ServiceVersion, this.ShellVersion);
            this.ShowDisableSelectedTouch = versionCapability.SupportsDisableTouchscreeen();
            this.ShowPasswordPolicySettings = versionCapability.SupportsPasswordPolicySettings();
        }

        private void RefreshDisplays(List<Display> availableDisplaysNew)
        {
            // Appends each display whose Index is not yet in AvailableDisplays; existing entries
            // are kept unchanged even if their names differ, and nothing is removed.
            foreach (Display display in availableDisplaysNew)
            {
                bool displayFound = false;
                foreach (Display existingDisplay in this.AvailableDisplays)
                {
                    if (display.Index == existingDisplay.Index)
                    {
                        displayFound = true;
                    }
                }

                if (!displayFound)
                {
                    this.AvailableDisplays.Add(display);
                }
            }

            this.RaisePropertyChanged("AvailableDisplays");
        }

        private void RefreshInternalDisplays()
        {
            // Copies every display from AvailableDisplays whose Index is not yet in the internal
            // list, leaving entries already there as they are.
            foreach (Display display in this.AvailableDisplays)
            {
                bool displayFound = false;

                foreach (Display internalDisplay in this.availableDisplaysInternal)
                {
                    if (display.Index == internalDisplay.Index)
                    {
                        displayFound = true;
                    }
                }

                if (!displayFound)
                {
                    // A new Display carrying only name and index is added, so the binding list
                    // holds separate objects.
                    this.availableDisplaysInternal.Add(new Display { DisplayName = display.DisplayName, Index = display.Index });
                }
            }

            this.RaisePropertyChanged("AvailableDisplaysInternal");
        }

        private void RefreshSecureTunnelCertificateList(List<CertificateListItem> certificateListNew)
        {
            // A certificate counts as present when thumbprint (ignoring case), store location and
            // store name all match; only absent ones are appended, and nothing is removed.
            foreach (CertificateListItem listItem in certificateListNew)
            {
                bool itemFound = false;

                foreach (CertificateListItem existingListItem in this.SecureTunnelCertificateList)
                {
                    if (string.Equals(listItem.Thumbprint, existingListItem.Thumbprint, StringComparison.OrdinalIgnoreCase) && listItem.StoreLocation == existingListItem.StoreLocation && listItem.StoreName == existingListItem.StoreName)
                    {
                        itemFound = true;
                    }
                }

                if (!itemFound)
                {
                    this.SecureTunnelCertificateList.Add(listItem);
                }
            }

            this.RaisePropertyChanged("SecureTunnelCertificateList");
        }

        private void RefreshVisuNetControlCenterCertificates(List<CertificateListItem> certificateListNew)
        {
            // The same merge as for the secure tunnel list, applied to the control center
            // certificates.
            foreach (CertificateListItem listItem in certificateListNew)
            {
                bool itemFound = false;

                foreach (CertificateListItem existingListItem in this.VisuNetCCCertificateList)
                {
                    if (string.Equals(listItem.Thumbprint, existingListItem.Thumbprint, StringComparison.OrdinalIgnoreCase) && listItem.StoreLocation == existingListItem.StoreLocation && listItem.StoreName == existingListItem.StoreName)
                    {
                        itemFound = true;
                    }
                }

                if (!itemFound)
                {
                    this.VisuNetCCCertificateList.Add(listItem);
                }
            }

            this.RaisePropertyChanged("VisuNetCCCertificateList");
        }

        private void RefreshTouchScreen(TouchTypeInformation[] availableTouchTypes, string selectedTouchScreenView)
        {
            // A missing stored view name, or "none" in any case, becomes empty so that it matches
            // the None entry added below; for example "NONE" selects None.
            if (selectedTouchScreenView == null || string.Equals("none", selectedTouchScreenView, StringComparison.OrdinalIgnoreCase))
            {
                selectedTouchScreenView = string.Empty;
            }

            // The list is rebuilt on each call: the device's touch types first, then None last.
            this.AvailableTouchTypes.Clear();

            foreach (TouchTypeInformation touchType in availableTouchTypes)
            {
                this.AvailableTouchTypes.Add(touchType);
            }

            this.AvailableTouchTypes.Add(new TouchTypeInformation { Name = "None", ViewName = string.Empty });

            IEnumerable<TouchTypeInformation> selectedTouchTypes = this.AvailableTouchTypes.Where(x => string.Equals(x.ViewName, selectedTouchScreenView, StringComparison.OrdinalIgnoreCase));
            // With no match the previous selection stays as it was.
            if (selectedTouchTypes.Any())
            {
                this.SelectedTouchScreenView = selectedTouchTypes.First();
            }

            this.RaisePropertyChanged("SelectedTouchScreenView");
            this.RaisePropertyChanged("AvailableTouchTypes");
        }

        private void RefreshRfidReader(RfidTypeInformation[] availableRfidReader, string selectedRfidReader)
        {
            // The same normalisation as for touch types, so a missing or "none" reader selects the
            // None entry.
            if (selectedRfidReader == null || string.Equals("none", selectedRfidReader, StringComparison.OrdinalIgnoreCase))
            {
                selectedRfidReader = string.Empty;
            }

            this.AvailableRfidReader.Clear();

            foreach (RfidTypeInformation reader in availableRfidReader)
            {
                this.AvailableRfidReader.Add(reader);
            }

            this.AvailableRfidReader.Add(new RfidTypeInformation { Name = "None", Id = string.Empty });

            IEnumerable<RfidTypeInformation> selectedReader = this.AvailableRfidReader.Where(x => string.Equals(x.Id, selectedRfidReader, StringComparison.OrdinalIgnoreCase));
            // With no match the previous reader selection is kept.
            if (selectedReader.Any())
            {
                this.SelectedRfidReader = selectedReader.First();
            }

            this.RaisePropertyChanged("SelectedRfidReader");
            this.RaisePropertyChanged("AvailableRfidReader");
        }

        /// <summary>
        /// We store the ViewModel as "contrast", the UI show is as "intensity"
        /// VisuNetCC should use the "intensity" in the UI and does a calculation in the background
        /// "contrast" = "100 - intensity"
        /// </summary>
        /// <param name="previsValue"> Contrast value for "PrevisContrast in the GlobalSettings and
        /// an Intensity Value for the PrevisEffekt </param>
        /// <returns></returns>
        protected uint PrevisEffectIntensityConverter(uint previsValue)
        {
            // Applied both when loading contrast into the view and when saving intensity back into
            // the settings.
            uint converterValue = previsValue;

            // set it limit to 100, because values above make no sense, due to clearness of the preview
            if (converterValue > 100)
            {
                converterValue = 100;
            }

            // Because 100 - (100 - x) equals x for x from 0 to 100, the same function converts in
            // both directions; larger values are clamped first, so 150 becomes 100 and yields 0.
            return 100 - converterValue;
        }

        // Validation -----------------------------------------------------------------------------
        private string ValidateComputerName()
        {
            // The checks run in order and the first failing rule supplies the message; an empty
            // string means the name is valid. For example, a name of 16 characters that passes the
            // character check fails as too long.
            string error = string.Empty;

            if (ComputerNameValidationStringExtensions.ContainsInvalidCharactersForComputerName(this.ComputerName))
            {
                error = "Computer Name cannot contain the following characters or a space: .\\/:*?\" &lt; &gt;|,~!@#$%^&amp;'(){}_";
            }
            else if (this.ComputerName.Length < 2)
            {
                error = "Computer Name is too short (minimum of 2 characters).";
            }
            else if (this.ComputerName.Length > 15)
            {
                error = "Computer Name is too long (maximum of 15 characters).";
            }
            else if (this.ComputerName.ContainsAllNumbers())
            {
                error = "Computer Name cannot be all numbers.";
            }
            else if (this.ComputerName.Length > 0 && !(char.IsLetterOrDigit(this.ComputerName[0])))
            {
                error = "Computer Name first character must be alphabetical or numeric.";
            }
            else if (this.ComputerName[this.ComputerName.Length - 1] == '-')
            {
                error = "Computer Name last character must not be a minus sign (-).";
            }
            else if (this.ComputerName.IsReservedComputerNameWord())
            {
                error = "Computer Name is a reserved word.";
            }

            return error;
        }

        /// <summary>
        /// Besides validating, this writes the PIN hash into GlobalSettingsData whenever the typed
        /// PIN passes, so the hash changes as soon as the binding validates the field; the
        /// placeholder and null leave the existing hash alone.
        /// </summary>
        private string SetAndValidatePrevisPin()
        {
            string error = string.Empty;

            // Check if we have a new plain password and are not using the placeholder.
            if (this.PrevisPin != null && this.PrevisPin != PASSWORD_PLACEHOLDER)
            {
                if (new SmartScreenSaverPasswordValidator().Validate(this.PrevisPin) != null)
                {
                    error = VisuNetCC.Resources.RMShell5.RMShell.Strings.GeneralSettingsView_PrevisPinInvalid;
                }
                else
                {
                    // A blank PIN that the validator accepts clears the hash, so no PIN is
                    // required.
                    if (string.IsNullOrWhiteSpace(this.PrevisPin))
                    {
                        // No PIN is needed for Previs
                        this.GlobalSettingsData.PrevisPinHash = string.Empty;
                    }
                    else
                    {
                        this.GlobalSettingsData.PrevisPinHash = PasswordHashingService.HashPassword(this.PrevisPin);
                    }
                }
            }

            return error;
        }

        // Conversion Helper ----------------------------------------------------------------------
        private NetworkAdapterInformationViewModel[] GetNetworkAdapterInformationViewModels(NetworkAdapterInformation[] adapters)
        {
            // Wraps each stored adapter in a view model, keeping the order;
            // GetNetworkAdapterInformations below reverses this with Export.
            List<NetworkAdapterInformationViewModel> adapterList = new List<NetworkAdapterInformationViewModel>();

            foreach (NetworkAdapterInformation adapter in adapters)
            {
                adapterList.Add(new NetworkAdapterInformationViewModel(adapter));
            }

            return adapterList.ToArray();
        }

        private NetworkAdapterInformation[] GetNetworkAdapterInformations(NetworkAdapterInformationViewModel[] adapterViewModels)
        {
            List<NetworkAdapterInformation> adapters = new List<NetworkAdapterInformation>();

            foreach (NetworkAdapterInformationViewModel adapter in adapterViewModels)
            {
                adapters.Add(adapter.Export());
            }

            return adapters.ToArray();
        }

        private bool IsProLicense(string licenseKey)
        {
            // Falls back to version 1.0.0 when ShellVersion is missing or cannot be parsed as a
            // version.
            if (!Version.TryParse(this.ShellVersion, out Version shellVersion))
            {
                shellVersion = new Version(1, 0, 0);
            }

            // The key counts as Pro when its license information for that shell version has the
            // ProMask flag set.
            return LicenseInformationService.GetLicenseInformation(licenseKey, shellVersion).HasFlag(LicenseInfoEnum.ProMask);
        }

        private void LicensesOnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Raised by hand because the POCO proxy only notifies on property assignment, not on
            // changes inside the collection.
            this.RaisePropertyChanged(nameof(this.IsProLicenseInstalled));
        }

        // Model -> ViewModel Implementation ------------------------------------------------------
        #region IDataErrorInfo Member

        // This is the indexer and all the validation methods are called here
        public string this[string columnName]
        {
            get
            {
                // WPF calls this for each bound column. Only ComputerName and PrevisPin have
                // rules; every other column returns null and is recorded as valid.
                Log.Debug(this, "Validate " + columnName);
                string error = null;
                if (columnName == nameof(this.ComputerName))
                {
                    string computerNameError = this.ValidateComputerName();
                    if (!string.IsNullOrEmpty(computerNameError))
                    {
                        error = computerNameError;
                    }
                }
                else if (columnName == nameof(this.PrevisPin))
                {
                    string previsError = this.SetAndValidatePrevisPin();
                    if (!string.IsNullOrEmpty(previsError))
                    {
                        error = previsError;
                    }
                }

                // Store the value if the input was invalid or not
                this.IsInvalid[columnName] = error != null;

                // Indirect update: When any field is invalid the whole tab shows the error that this validator will return.
                this.IsError = this.IsInvalid.Values.Any(x => x);

                return error;
            }
        }

        // Not Implemented
        public string Error { get; }

        #endregion

        /// <summary>
        /// Resets the connection status to Offline, clears the versions and names and drops every
        /// settings contract; the properties that read those contracts need them loaded again
        /// before use.
        /// </summary>
        private void ClearData()
        {
            this.cachedConnectionStatus = ConnectionStatus.Offline;
            this.ShellVersion = null;
            this.ServiceVersion = null;
            this.ComputerName = string.Empty;
            this.ComputerDescription = string.Empty;
            this.PrimaryDnsSuffix = string.Empty;
            this.GlobalSettingsData = null;
            this.MouseSettingsData = null;
            this.KeyboardSettingsData = null;
            this.ProxySettingsData = null;
            this.VisuNetCCSettingsData = null;
            this.SecureTunnelServerData = null;
            this.ThemeData = null;
            this.SecuritySettingsData = null;
        }

        /// <summary>
        /// Re-reads only the connection status and versions for this device, which enables or
        /// disables PartialRefreshAsync; edited settings are not touched, and failures are only
        /// logged.
        /// </summary>
        public void RefreshData()
        {
            try
            {
                using (Db.Db db = this.dbProvider.GetDb())
                {
                    DeviceModel deviceModel = db.Devices.Include(x => x.OfflineData).First(x => x.Id == this.deviceId);

                    this.cachedConnectionStatus = deviceModel.Status;
                    this.ShellVersion = deviceModel.OfflineData.LastShellVersion;
                    this.ServiceVersion = deviceModel.OfflineData.LastServiceVersion;
                }
            }
            catch (Exception e)
            {
                Log.Error(this, "Could not update offline data view.", e);
            }
        }

        // Msg handling for EF DbContext purposes
        public void RegisterMessages()
        {
            // Both registrations use this instance as the recipient, so UnregisterMessages with
            // the same handlers removes them; while registered, SaveData's own Changed message for
            // this device also triggers RefreshData.
            this.messenger?.Register<DbProjectChangedMessage>(this, this.OnProjectLoadedMessage);
            this.messenger?.Register<DbDeviceChangedMessage>(this, this.OnDeviceChangedMessage);
        }

        public void UnregisterMessages()
        {
            this.messenger?.Unregister<DbProjectChangedMessage>(this, this.OnProjectLoadedMessage);
            this.messenger?.Unregister<DbDeviceChangedMessage>(this, this.OnDeviceChangedMessage);
        }

        private void OnDeviceChangedMessage(DbDeviceChangedMessage obj)
        {
            // Only Changed notifications for this device lead to a refresh.
            if (obj.DeviceId == this.deviceId && obj.DeviceChangeType == DeviceChangeType.Changed)
            {
                this.RefreshData();
            }
        }

        private void OnProjectLoadedMessage(DbProjectChangedMessage obj)
        {
            // Every project change message refreshes, whatever its content.
            this.RefreshData();
        }
    }
}
