/*
 * Edits one device's stored offline settings and writes them back to the database. These cover
 * network names, general options, input and proxy settings, secure tunnel, desktop sharing, theme,
 * passwords and license keys. Create builds the view model through DevExpress ViewModelSource. The
 * constructor loads everything from the device row, then derives version-based visibility flags
 * from the shell and service versions it just loaded. Most bound properties write straight into
 * data contract objects taken from that row, and SaveData assigns those same objects back and
 * marks the data dirty, while PartialRefreshAsync and the messenger registrations keep lists,
 * status and versions current.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using DevExpress.Mvvm;
using DevExpress.Mvvm.DataAnnotations;
using DevExpress.Mvvm.POCO;
using Microsoft.EntityFrameworkCore;
using VisuNetCC.CommunicationServices;
using VisuNetCC.Commands.RMDevice;
using VisuNetCC.Controls;
using VisuNetCC.Db;
using VisuNetCC.Db.Interfaces;
using VisuNetCC.Db.Models;
using VisuNetCC.Db.Messages;
using VisuNetCC.Dialogs.ErrorDialogs;
using VisuNetCC.Infrastructure;
using VisuNetCC.Infrastructure.Interfaces;
using VisuNetCC.Models;
using VisuNetCC.Models.ServiceVersioning;
using VisuNetCC.Resources.RMShell5;
using VisuNetCC.ProfileDialogs.Services;
using VisuNetCC.Views.RMDevices.DataTypes;
using VisuNetCC4.Shared.Helper;
using VisuNetCC4.Shared.Services;
using VisuNetServiceContracts;
using VisuNetServiceContracts.DataTypes;
using IDbAware = VisuNetCC.Db.Interfaces.IDbDataAware;
using VisuNetCC.Infrastructure.Helper.PasswordValidator;
using RMShell.FactoryReset.Shared.Services;

namespace VisuNetCC.Views.SettingsDialogs.Shell5
{
    /// <summary>
    /// DevExpress generates a subclass at runtime that adds change notification to the virtual
    /// auto-properties and turns the [Command] methods into commands. Because the constructor is
    /// protected, instances come from Create.
    /// </summary>
    [POCOViewModel]
    public class DeviceSystemSettingsViewModel5 : DeviceSystemSettingsBase, IDataErrorInfo, IDbAware
    {
        #region Fields

        /// <summary>
        /// Primary key of the device row. The database reads, the device service lookup, the
        /// license calls and the device-changed message filter all use it.
        /// </summary>
        private readonly int deviceId;
        /// <summary>
        /// Status copied from the device row by LoadData and RefreshData. CanPartialRefreshAsync
        /// reads this copy instead of asking the device.
        /// </summary>
        private ConnectionStatus cachedConnectionStatus;
        private readonly IDialogService dialogService;
        private readonly IDbProvider dbProvider;

        /// <summary>
        /// Shown in a password field when a secret is already stored. The desktop sharing,
        /// administrator, engineer and factory reset setters and the PIN validation all ignore it.
        /// An untouched field therefore leaves the stored value as it is.
        /// </summary>
        public const string PASSWORD_PLACEHOLDER = "(XXXXX)";

        /// <summary>
        /// Only the setter of DesktopSharingShareDisplayInternal writes this. The getter looks the
        /// display up by DesktopSharingShareDisplay instead.
        /// </summary>
        private Display desktopSharingShareDisplayInternal;
        private ObservableCollection<CertificateListItem> secureTunnelCertificateList;
        private CertificateListItem selectedSecureTunnelCertificateListItem;
        /// <summary>
        /// These hold plain text for display only. Engineer, administrator and desktop sharing
        /// passwords go into the contracts encrypted, and the factory reset value is hashed in
        /// SaveData.
        /// </summary>
        private string engineerPassword;
        private string administratorPassword;
        private string factoryResetPasswordPlain;
        private string desktopSharingPassword;
        private IImageItem selectedWallpaper;
        private IImageItem selectedLogo;

        private readonly IMessenger messenger;
        private readonly IMessageBoxService messageBoxService;
        private readonly ILicenseService licenseService;
        private readonly LicenseChecker licenseChecker;
        private readonly IPasswordEncryptionService passwordEncryptionService;

        #endregion

        #region Create

        /// <summary>
        /// Passing the lambda to ViewModelSource.Create yields the generated subclass with change
        /// notification. Both arguments are forwarded to the protected constructor.
        /// </summary>
        public static DeviceSystemSettingsViewModel5 Create(int deviceId, IDialogService dialogService)
        {
            return ViewModelSource.Create(() => new DeviceSystemSettingsViewModel5(deviceId, dialogService));
        }

        #endregion

        #region Constructor

        protected DeviceSystemSettingsViewModel5(int deviceId, IDialogService dialogService)
        {
            this.deviceId = deviceId;
            this.dialogService = dialogService;
            this.dbProvider = IoC.Instance.Get<IDbProvider>();
            this.messenger = IoC.Instance.Get<IMessenger>();
            this.messageBoxService = IoC.Instance.Get<IMessageBoxService>();
            this.licenseService = IoC.Instance.Get<ILicenseService>();
            this.licenseChecker = IoC.Instance.Get<LicenseChecker>();
            this.passwordEncryptionService = IoC.Instance.Get<IPasswordEncryptionService>();

            // LoadData has to run before SetCompatibilityFlags, because the flags are computed
            // from ShellVersion and ServiceVersion, which LoadData fills.
            this.LoadData();

            SetCompatibilityFlags();

        }

        #endregion

        #region Properties

        #region Network Settings Properties

        public virtual string ComputerName { get; set; }
        public virtual string ComputerDescription { get; set; }
        public virtual string ShellVersion { get; set; }
        public virtual string ServiceVersion { get; set; }
        public virtual string PrimaryDnsSuffix { get; set; }

        #endregion

        #region General Settings Properties

        /// <summary>
        /// LoadData replaces this with a new collection built from the stored keys, and SaveData
        /// writes it back as an array.
        /// </summary>
        public virtual ObservableCollection<string> Licenses { get; set; } = new ObservableCollection<string>();

        public virtual GlobalSettingsDataContract GlobalSettingsData { get; set; }

        public virtual string PrevisPin { get; set; }

        public virtual ObservableCollection<string> AvailableLanguages { get; set; } = new ObservableCollection<string>();

        /// <summary>
        /// True when at least one key carries the Pro flags for the current shell version. It has
        /// no backing field, so LicensesOnCollectionChanged raises its change notification when
        /// keys are added or removed.
        /// </summary>
        public virtual bool IsProLicenseInstalled
        {
            get
            {
                return this.Licenses.Any(IsProLicense);
            }
        }

        public virtual List<Display> AvailableDisplays { get; set; }
        public virtual ObservableCollection<Display> AvailableDisplaysInternal
        {
            get
            {
                // Rebuilds when the field is null, or when displays are known but nothing has been
                // copied yet. With AvailableDisplays null and an empty field, the empty collection
                // is returned as is.
                if (availableDisplaysInternal == null || (AvailableDisplays != null && availableDisplaysInternal.Count == 0))
                {
                    availableDisplaysInternal = new ObservableCollection<Display>();
                    RefreshInternalDisplays();
                }

                return availableDisplaysInternal;
            }
        }

        /// <summary>
        /// When the device version cannot hide apps, the setter stores null instead of the value,
        /// and the getter turns null into false. Example: with ShowHideAppsSettings false, setting
        /// true leaves the contract value null, and the property still reads false.
        /// GlobalSettingsData must be loaded before any read or write.
        /// </summary>
        public virtual bool HideSystemToolsFromOperator
        {
            get { return GlobalSettingsData.HideSystemToolsFromOperator ?? false; }
            set { GlobalSettingsData.HideSystemToolsFromOperator = this.ShowHideAppsSettings ? value : (bool?)null; }
        }

        /// <summary>
        /// Same null rule as HideSystemToolsFromOperator, keyed to ShowHideAppsSettings.
        /// </summary>
        public virtual bool HideIpAddressFromAboutTile
        {
            get { return GlobalSettingsData.HideIpAddressFromAboutTile ?? false; }
            set { GlobalSettingsData.HideIpAddressFromAboutTile = this.ShowHideAppsSettings ? value : (bool?)null; }
        }

        /// <summary>
        /// Same null rule as HideSystemToolsFromOperator, keyed to ShowHideAppsSettings.
        /// </summary>
        public virtual bool HideWedgeAppFromOperator
        {
            get { return GlobalSettingsData.HideWedgeAppFromOperator ?? false; }
            set { GlobalSettingsData.HideWedgeAppFromOperator = this.ShowHideAppsSettings ? value : (bool?)null; }
        }

        /// <summary>
        /// Same null rule as HideSystemToolsFromOperator, keyed to ShowTabTipAsOskSettings instead.
        /// </summary>
        public virtual bool UseTabTipAsOsk
        {
            get { return GlobalSettingsData.UseTabTipAsOsk ?? false; }
            set { GlobalSettingsData.UseTabTipAsOsk = this.ShowTabTipAsOskSettings ? value : (bool?)null; }
        }

        #endregion

        #region Sharing Settings Properties
        public virtual MouseSettingsDataContracts MouseSettingsData { get; set; }

        public virtual KeyboardSettingsDataContract KeyboardSettingsData { get; set; }

        public virtual ProxySettingsDataContract ProxySettingsData { get; set; }

        public virtual VisunetCCSettingsDataContract VisuNetCCSettingsData { get; set; }

        #endregion

        #region Network Settings
        public virtual NetworkAdapterInformationViewModel[] NetworkAdapterInfo { get; set; }
        #endregion

        #region Desktop Sharing

        private bool isDesktopSharingEnabled;
        /// <summary>
        /// Switching desktop sharing on or off also sets the secure tunnel service flag to the same
        /// value. SecureTunnelServerData must therefore already be assigned when this property is
        /// set.
        /// </summary>
        public virtual bool IsDesktopSharingEnabled
        {
            get { return this.isDesktopSharingEnabled; }
            set
            {
                SetProperty(ref this.isDesktopSharingEnabled, value, () => IsDesktopSharingEnabled);
                this.SecureTunnelServiceEnabled = value;
            }
        }

        public virtual int DesktopSharingShareDisplay { get; set; }

        /// <summary>
        /// When no display in AvailableDisplaysInternal has the stored index, a new entry named
        /// "Share all displays" with index 0 is returned, and that entry is not part of the list.
        /// Example: stored index 3 with displays 1 and 2 yields that fallback.
        /// </summary>
        public virtual Display DesktopSharingShareDisplayInternal
        {
            get
            {
                var display = AvailableDisplaysInternal.FirstOrDefault(d => d.Index == this.DesktopSharingShareDisplay);
                if (display == null)
                {
                    display = new Display();
                    display.DisplayName = "Share all displays";
                    display.Index = 0;
                }

                return display;
            }
            set
            {
                // A null value is ignored, so DesktopSharingShareDisplay keeps its previous index.
                if (value != null)
                {
                    this.DesktopSharingShareDisplay = value.Index;
                    SetProperty(ref this.desktopSharingShareDisplayInternal, value, () => DesktopSharingShareDisplayInternal);
                }
            }
        }

        public virtual string DesktopSharingPassword
        {
            get
            {
                return this.desktopSharingPassword;
            }

            set
            {
                // A newly typed password is encrypted into DesktopSharingPasswordEncrypted, which
                // is what SaveData stores. The plain text stays only in the backing field.
                if (value != null && PASSWORD_PLACEHOLDER != value)
                {
                    this.DesktopSharingPasswordEncrypted = this.passwordEncryptionService.Encrypt(value);
                    SetProperty(ref this.desktopSharingPassword, value, () => DesktopSharingPassword);
                }
            }
        }
        /// <summary>
        /// Starts empty and is replaced by the stored value in LoadData. This value, not
        /// DesktopSharingPassword, reaches the database.
        /// </summary>
        public string DesktopSharingPasswordEncrypted { get; set; } = string.Empty;

        public virtual bool DesktopSharingPasswordIsEnabled { get; set; }

        #endregion

        #region Secure Tunnel Setting

        /// <summary>
        /// Has no backing field: the value lives in SecureTunnelServerData.
        /// SecureTunnelCertificateListIsEnabled is raised too because it depends on this flag.
        /// </summary>
        public virtual bool SecureTunnelServiceEnabled
        {
            get { return SecureTunnelServerData.SecureTunnelServiceEnabled; }
            set
            {
                this.SecureTunnelServerData.SecureTunnelServiceEnabled = value;
                RaisePropertiesChanged(nameof(SecureTunnelServiceEnabled), nameof(SecureTunnelCertificateListIsEnabled));
            }
        }

        /// <summary>
        /// Stored in SecureTunnelServerData. The list-enabled state is raised alongside because it
        /// depends on this flag.
        /// </summary>
        public virtual bool SecureTunnelUseDefaultCertificate
        {
            get { return SecureTunnelServerData.UseDefaultCertificate; }
            set
            {
                this.SecureTunnelServerData.UseDefaultCertificate = value;
                RaisePropertiesChanged(nameof(SecureTunnelUseDefaultCertificate), nameof(SecureTunnelCertificateListIsEnabled));
            }
        }

        /// <summary>
        /// Built lazily from SecureTunnelServerData.CertificateList on first read and kept
        /// afterwards. Later merges add to this collection, and SaveData copies it back into the
        /// contract.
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
                foreach (var item in SecureTunnelServerData.CertificateList)
                {
                    secureTunnelCertificateList.Add(item);
                }

                return secureTunnelCertificateList;
            }
            set
            {
                this.SetProperty(ref this.secureTunnelCertificateList, value, () => SecureTunnelCertificateList);
            }
        }

        public virtual CertificateListItem SelectedSecureTunnelCertificateListItem
        {
            get
            {
                // With nothing selected yet, scans for a certificate whose thumbprint matches the
                // stored one, ignoring case. The loop never stops early, so with duplicates the
                // last match wins. With no match the result stays null and the scan repeats on the
                // next read.
                if (this.selectedSecureTunnelCertificateListItem == null)
                {
                    foreach (var certItem in SecureTunnelCertificateList)
                    {
                        if (string.Equals(certItem.Thumbprint, this.SecureTunnelServerData.CertificateThumbprint, StringComparison.OrdinalIgnoreCase))
                        {
                            this.selectedSecureTunnelCertificateListItem = certItem;
                        }
                    }
                }

                return this.selectedSecureTunnelCertificateListItem;
            }

            set
            {
                // Copies thumbprint, store location and store name into the contract when any of
                // them differs from the stored values. The item is remembered as selected either
                // way.
                if (!string.Equals(value.Thumbprint, this.SecureTunnelServerData.CertificateThumbprint, StringComparison.OrdinalIgnoreCase)
                    || value.StoreLocationValue != this.SecureTunnelServerData.CertificateStoreLocation || value.StoreNameValue != this.SecureTunnelServerData.CertificateStoreName)
                {
                    this.SecureTunnelServerData.CertificateThumbprint = value.Thumbprint;
                    this.SecureTunnelServerData.CertificateStoreLocation = value.StoreLocationValue;
                    this.SecureTunnelServerData.CertificateStoreName = value.StoreNameValue;
                }

                this.SetProperty(ref this.selectedSecureTunnelCertificateListItem, value, () => SelectedSecureTunnelCertificateListItem);
            }
        }

        /// <summary>
        /// Example: service enabled with the default certificate off gives true. The service off,
        /// or the default certificate on, gives false.
        /// </summary>
        public virtual bool SecureTunnelCertificateListIsEnabled
        {
            get { return SecureTunnelServerData.SecureTunnelServiceEnabled && !this.SecureTunnelUseDefaultCertificate; }
        }

        public virtual SecureTunnelServerDataContract SecureTunnelServerData { get; set; }
        #endregion

        #region Theming
        public virtual ThemeDataContract ThemeData { get; internal set; }

        public virtual IImageItem SelectedWallpaper
        {
            get { return selectedWallpaper; }
            // Writes the item's FileName into ThemeData before storing the selection, so choosing
            // an item changes what SaveData writes. Without ThemeData only the selection is kept.
            set
            {
                if (this.ThemeData != null)
                {
                    this.ThemeData.SelectedWallpaper = value.FileName;
                }

                SetProperty(ref this.selectedWallpaper, value, () => SelectedWallpaper);
            }
        }

        public virtual ObservableCollection<IImageItem> AvailableWallpapers { get; set; } = new ObservableCollection<IImageItem>();

        public virtual IImageItem SelectedLogo
        {
            get { return selectedLogo; }
            // Same write-through as SelectedWallpaper, into ThemeData.SelectedLogo.
            set
            {
                if (this.ThemeData != null)
                {
                    this.ThemeData.SelectedLogo = value.FileName;
                }

                SetProperty(ref this.selectedLogo, value, () => SelectedLogo);
            }
        }

        public virtual ObservableCollection<IImageItem> AvailableLogos { get; set; } = new ObservableCollection<IImageItem>();
        #endregion

        #region Security Settings

        /// <summary>
        /// This is the same object that SaveData stores. The administrator and engineer setters
        /// write encrypted values straight into it, and SaveData adds the factory reset hash and
        /// salt.
        /// </summary>
        public virtual SecuritySettingsDataContract SecuritySettingsData { get; set; }

        public virtual string AdministratorPassword
        {
            get
            {
                return administratorPassword;
            }

            set
            {
                // A null value or the placeholder changes nothing. Any other value is encrypted
                // into the contract, and the plain text is kept for display.
                if (value != null && PASSWORD_PLACEHOLDER != value)
                {
                    this.SecuritySettingsData.AdministratorPassword = this.passwordEncryptionService.Encrypt(value);
                    SetProperty(ref this.administratorPassword, value, () => AdministratorPassword);
                }
            }
        }

        public virtual string EngineerPassword
        {
            get
            {
                return engineerPassword;
            }
            set
            {
                if (value != null && PASSWORD_PLACEHOLDER != value)
                {
                    this.SecuritySettingsData.EngineerPassword = this.passwordEncryptionService.Encrypt(value);
                    SetProperty(ref this.engineerPassword, value, () => EngineerPassword);
                }
            }
        }

        public virtual string FactoryResetPasswordPlain
        {
            get
            {
                return factoryResetPasswordPlain;
            }

            set
            {
                // Unlike the other passwords, this one is neither encrypted nor written to the
                // contract here. SaveData validates it and stores a salted hash.
                if (value != null && PASSWORD_PLACEHOLDER != value)
                {
                    SetProperty(ref this.factoryResetPasswordPlain, value, () => FactoryResetPasswordPlain);
                }
            }
        }

        #endregion

        #region Compatibility

        /// <summary>
        /// SetCompatibilityFlags fills each Show flag once, from the versions read at construction.
        /// RefreshData later updates the versions but does not recompute the flags.
        /// </summary>
        public virtual bool ShowShowVolumnMixerSetting { get; protected set; }

        public virtual bool ShowOskButtonOpenAtStartupSettting { get; protected set; }

        public virtual bool ShowVisuNetCcMaxClockSkew { get; protected set; }

        public virtual bool ShowSecureTunnel { get; protected set; }

        public virtual bool ShowDesktopSharingPassword { get; protected set; }

        public virtual bool ShowNetworkSettings { get; protected set; }

        /// <summary>
        /// Starts true, but SetCompatibilityFlags overwrites it in the constructor.
        /// </summary>
        public virtual bool ShowPrevisPinSetting { get; protected set; } = true;

        public virtual bool ShowFactoryResetPassword { get; protected set; }

        public virtual bool ShowAutoLogoutSetting { get; protected set; }

        public virtual bool ShowHideAppsSettings { get; protected set; }

        public virtual bool ShowTabTipAsOskSettings { get; protected set; }

        public virtual bool ShowQuickMenuSettings { get; protected set; }

        public virtual bool ShowWallpaperLogoSettings { get; protected set; }
        #endregion

        /// <summary>
        /// The IDataErrorInfo indexer assigns this each time it validates a column.
        /// </summary>
        public override bool IsError { get; set; }

        #region Private Fields

        /// <summary>
        /// Holds copies of AvailableDisplays entries with only name and index.
        /// RefreshInternalDisplays adds to it and never removes anything.
        /// </summary>
        private ObservableCollection<Display> availableDisplaysInternal = new ObservableCollection<Display>();

        #endregion

        /// <summary>
        /// Keyed by bound property name. Columns without a rule are stored as valid.
        /// </summary>
        protected readonly Dictionary<string, bool> IsInvalid = new Dictionary<string, bool>();
        #endregion

        #region Events

        public void OnViewLoaded()
        {
            Log.Debug(this, "OnViewLoaded()");

            // Subscribes to the collection that Licenses holds at this moment. OnViewUnloaded
            // removes the same handler, so repeated loads and unloads do not stack handlers.
            Licenses.CollectionChanged += LicensesOnCollectionChanged;
        }

        public void OnViewUnloaded()
        {
            Log.Debug(this, "OnViewUnloaded()");

            Licenses.CollectionChanged -= LicensesOnCollectionChanged;
        }

        #endregion

        #region Commands

        #region SaveCommand

        /// <summary>
        /// Rewrites the device's offline data from the properties. The contract objects read by
        /// LoadData are assigned back, so edits made through setters travel with them.
        /// </summary>
        public override void SaveData()
        {
            Log.Debug(this, "Save date into the database.");
            try
            {
                using (var db = dbProvider.GetDb())
                {
                    // First throws if the device row is gone. The catch below logs and tells the
                    // user, and nothing is saved.
                    var mtDevice = db.Devices.Include(x => x.OfflineData).First(x => x.Id == deviceId);

                    //NetworkSettings
                    mtDevice.OfflineData.OfflineData.ComputerName = this.ComputerName;
                    mtDevice.OfflineData.OfflineData.ComputerDescription = this.ComputerDescription;
                    mtDevice.OfflineData.OfflineData.PrimaryDnsSuffix = this.PrimaryDnsSuffix;

                    //General Settings
                    mtDevice.OfflineData.OfflineData.GlobalSettings = this.GlobalSettingsData;

                    //Sharing Settings
                    mtDevice.OfflineData.OfflineData.MouseSettings = this.MouseSettingsData;
                    mtDevice.OfflineData.OfflineData.KeyboardSettings = this.KeyboardSettingsData;
                    mtDevice.OfflineData.OfflineData.ProxySettings = this.ProxySettingsData;
                    mtDevice.OfflineData.OfflineData.VisunetCCSettings = this.VisuNetCCSettingsData;

                    //Secure Tunnel
                    mtDevice.OfflineData.OfflineData.SecureTunnelServerInformation = this.SecureTunnelServerData;
                    // Replaces the contract's list with the view's collection, which may include
                    // certificates merged in by PartialRefreshAsync.
                    mtDevice.OfflineData.OfflineData.SecureTunnelServerInformation.CertificateList = this.SecureTunnelCertificateList.ToList();

                    //Theming
                    mtDevice.OfflineData.OfflineData.Theme = this.ThemeData;

                    //Security Settings
                    mtDevice.OfflineData.OfflineData.SecuritySettings = this.SecuritySettingsData;

                    //Network Settings
                    mtDevice.OfflineData.OfflineData.NetworkAdapterInfo = GetNetworkAdapterInformations(this.NetworkAdapterInfo);

                    // Licenses
                    mtDevice.OfflineData.OfflineData.LicenseKeys = this.Licenses.ToArray();

                    // Desktop Sharing
                    mtDevice.OfflineData.OfflineData.DesktopSharingEnabled = IsDesktopSharingEnabled;
                    mtDevice.OfflineData.OfflineData.DesktopSharingScreen = DesktopSharingShareDisplay;
                    mtDevice.OfflineData.OfflineData.DesktopSharingPassword = this.DesktopSharingPasswordEncrypted;

                    // Only a newly typed value is hashed. Null or the placeholder leaves the
                    // stored hash and salt untouched. An accepted value gets a fresh salt from
                    // GenerateSalt, stored next to its hash in the same SecuritySettingsData
                    // object assigned above.
                    if (FactoryResetPasswordPlain != null && FactoryResetPasswordPlain != PASSWORD_PLACEHOLDER)
                    {
                        var plainTextPasswordValidator = new FactoryResetPasswordValidator();
                        var plainTextPasswordValidationError = plainTextPasswordValidator.Validate(FactoryResetPasswordPlain);
                        if (plainTextPasswordValidationError == null)
                        {
                            var salt = FactoryResetPasswordService.GenerateSalt();
                            var hashedPassword = FactoryResetPasswordService.HashPassword(FactoryResetPasswordPlain, salt);

                            mtDevice.OfflineData.OfflineData.SecuritySettings.FactoryResetSalt = salt;
                            mtDevice.OfflineData.OfflineData.SecuritySettings.FactoryResetPassword = hashedPassword;
                        }
                        else
                        {
                            // On a validation failure only this message appears. The remaining
                            // settings are still saved below, and the previous factory reset hash
                            // stays in place.
                            this.messageBoxService.ShowMessage(
                                "The Factory Reset Password have to be at least 6 characters long.",
                                "Error Factory Reset Password",
                                MessageButton.OK,
                                MessageIcon.Error
                            );
                        }
                    }

                    // Marks the offline data as changed locally.
                    mtDevice.OfflineData.IsDirty = true;

                    // Both the device entity and its offline data entity are marked modified
                    // before the single SaveChanges call.
                    db.Devices.Update(mtDevice);
                    db.OfflineData.Update(mtDevice.OfflineData);
                    db.SaveChanges();
                }

                // This view model also listens for DbDeviceChangedMessage. Its own save with
                // Changed for this device therefore triggers RefreshData, which rereads
                // status and versions only.
                this.messenger.Send<DbDeviceChangedMessage>(new DbDeviceChangedMessage(this.deviceId, DeviceChangeType.Changed, false));
                // These calls run only after a successful save. The device's license keys are
                // rescanned, and a dialog appears if LicenseChecker reports a duplicated license
                // for this device.
                this.licenseService.ScanForNewLicensesOnDevice(deviceId);
                if (this.licenseChecker.RMHasDuplicatedLicense(deviceId))
                    IoC.Instance.Get<DuplicatedLicenseKeyDialog>().Show();
            }
            catch (Exception ex)
            {
                Log.Error(this, "Could not update offline data view.", ex);
                this.messageBoxService.ShowMessage(
                    "The settings could not be saved.",
                    "Error Saving Settings",
                    MessageButton.OK,
                    MessageIcon.Error
                );
            }
        }

        #endregion

        #region LoadCommand

        /// <summary>
        /// Reads the device row and points each property at the stored contract objects. It then
        /// masks stored secrets with the placeholder and builds the theme lists. A failure is only
        /// logged; properties assigned before it keep their values and no message is shown.
        /// </summary>
        public void LoadData()
        {
            Log.Debug(this, "Load date from the database.");
            try
            {
                // Declared outside the using block so the placeholder check below can run after
                // the context is disposed.
                string desktopSharingPasswordDecrypted = null;

                using (var db = dbProvider.GetDb())
                {
                    // First throws when the row is missing, and the catch below only logs it.
                    var mtDevice = db.Devices.Include(x => x.OfflineData).First(x => x.Id == deviceId);

                    cachedConnectionStatus = mtDevice.Status;
                    ShellVersion = mtDevice.OfflineData.LastShellVersion;
                    ServiceVersion = mtDevice.OfflineData.LastServiceVersion;

                    //Network Settings
                    ComputerName = mtDevice.OfflineData.OfflineData.ComputerName;
                    ComputerDescription = mtDevice.OfflineData.OfflineData.ComputerDescription;
                    PrimaryDnsSuffix = mtDevice.OfflineData.OfflineData.PrimaryDnsSuffix;

                    //General Settings
                    GlobalSettingsData = mtDevice.OfflineData.OfflineData.GlobalSettings;

                    //Sharing Settings
                    MouseSettingsData = mtDevice.OfflineData.OfflineData.MouseSettings;
                    KeyboardSettingsData = mtDevice.OfflineData.OfflineData.KeyboardSettings;
                    ProxySettingsData = mtDevice.OfflineData.OfflineData.ProxySettings;
                    VisuNetCCSettingsData = mtDevice.OfflineData.OfflineData.VisunetCCSettings;

                    //Secure Tunnel Settings
                    SecureTunnelServerData = mtDevice.OfflineData.OfflineData.SecureTunnelServerInformation;

                    //Theming
                    ThemeData = mtDevice.OfflineData.OfflineData.Theme;

                    //Security Settings
                    SecuritySettingsData = mtDevice.OfflineData.OfflineData.SecuritySettings;

                    //Licenses
                    Licenses = new ObservableCollection<string>(mtDevice.OfflineData.OfflineData.LicenseKeys);

                    NetworkAdapterInfo = GetNetworkAdapterInformationViewModels(mtDevice.OfflineData.OfflineData.NetworkAdapterInfo);
                    
                    // Must follow the SecureTunnelServerData assignment. This setter also writes
                    // the secure tunnel enabled flag into that object, replacing the stored flag
                    // with the desktop sharing value.
                    IsDesktopSharingEnabled = mtDevice.OfflineData.OfflineData.DesktopSharingEnabled;
                    DesktopSharingShareDisplay = mtDevice.OfflineData.OfflineData.DesktopSharingScreen;

                    // RefreshDisplays below receives this same list. It finds every index already
                    // present, adds nothing, and only raises the change notification.
                    AvailableDisplays = mtDevice.OfflineData.OfflineData.AvailableDisplays;

                    DesktopSharingPasswordEncrypted = mtDevice.OfflineData.OfflineData.DesktopSharingPassword; 
                    // Decrypted only to test whether a password is stored. The decrypted text is
                    // not kept.
                    desktopSharingPasswordDecrypted = passwordEncryptionService.Decrypt(mtDevice.OfflineData.OfflineData.DesktopSharingPassword);

                    RefreshDisplays(mtDevice.OfflineData.OfflineData.AvailableDisplays);
                    RefreshInternalDisplays();
                    RefreshSecureTunnelCertificateList(mtDevice.OfflineData.OfflineData.SecureTunnelServerInformation.CertificateList);
                }

                // PrevisPin is set through its property. The others are written to their backing
                // fields, because their setters drop the placeholder, and notification is then
                // raised by hand.
                if (!string.IsNullOrEmpty(GlobalSettingsData.PrevisPinHash))
                {
                    this.PrevisPin = PASSWORD_PLACEHOLDER;
                }

                if (!string.IsNullOrEmpty(SecuritySettingsData.EngineerPassword))
                {
                    this.engineerPassword = PASSWORD_PLACEHOLDER;
                    this.RaisePropertyChanged(nameof(this.EngineerPassword));
                }

                if (!string.IsNullOrEmpty(SecuritySettingsData.AdministratorPassword))
                {
                    this.administratorPassword = PASSWORD_PLACEHOLDER;
                    this.RaisePropertyChanged(nameof(this.AdministratorPassword));
                }

                if (!string.IsNullOrEmpty(desktopSharingPasswordDecrypted))
                {
                    this.desktopSharingPassword = PASSWORD_PLACEHOLDER;
                    this.RaisePropertyChanged(nameof(this.DesktopSharingPassword));
                }

                if (!string.IsNullOrEmpty(SecuritySettingsData.FactoryResetPassword))
                {
                    this.factoryResetPasswordPlain = PASSWORD_PLACEHOLDER;
                    this.RaisePropertyChanged(nameof(this.FactoryResetPasswordPlain));

                }
                // Runs after ThemeData is assigned, because the lists and selections are built
                // from it.
                PopulateThemeLists();
            }
            catch (Exception ex)
            {
                Log.Error(this, "Could not update offline data view.", ex);
            }
        }

        #endregion

        #region Refresh

        /// <summary>
        /// Uses the status cached by LoadData or RefreshData, not a live query, so the command
        /// stays disabled until one of them sees Online.
        /// </summary>
        public bool CanPartialRefreshAsync() => this.cachedConnectionStatus == ConnectionStatus.Online;

        /// <summary>
        /// DevExpress pairs this command with CanPartialRefreshAsync by name. It asks the device's
        /// service for current offline data and merges only new displays and certificates into the
        /// lists. Nothing else changes, and nothing is stored until SaveData.
        /// </summary>
        [Command]
        public async Task PartialRefreshAsync()
        {
            try
            {
                var service = IoC.Instance.Get<RmDeviceServiceLocator>().GetInstance(deviceId);
                DeviceOfflineModel offlineData = null;

                var hardwareInfo = await service.GetDeviceOfflineDataAsync();
                // If the device returns no offline data, or the version conversion yields none,
                // the refresh ends without changes.
                if (hardwareInfo.OfflineData != null)
                {
                    offlineData =
                        IoC.Instance.Get<ServiceVersionConverter>().UpdateRmShellInformationForProject(hardwareInfo);
                }
                else return;

                if (offlineData == null)
                {
                    return;
                }

                RefreshDisplays(offlineData.OfflineData.AvailableDisplays);
                RefreshInternalDisplays();
                RefreshSecureTunnelCertificateList(offlineData.OfflineData.SecureTunnelServerInformation.CertificateList);
            }
            catch (Exception ex)
            {
                Log.Error(this, "Could not partial refresh the offline settings.", ex);
            }
        }
        #endregion

        #region Open AddLicense Dialog

        [Command]
        public void OpenAddLicense()
        {
            // The license dialog receives the current keys and a required version of 5.0.
            List<Version> reqVersions = new List<Version>
            {
                new Version(5, 0)
            };

            var returnedLicense = IoC.Instance.Get<AddLicenseCommand>().Execute(Licenses.ToList(), reqVersions);
            // A null result means no key was added. An added key raises CollectionChanged, which
            // updates IsProLicenseInstalled while the view is loaded.
            if (returnedLicense == null)
            {
                Log.Debug(this, "Returned license is null. Dialog maybe canceled.");
                return;
            }

            this.Licenses.Add(returnedLicense);
        }

        #endregion

        #region Desktop Sharing

        [Command]
        public void DesktopSharingResetPassword()
        {
            // Assigning through the property encrypts the value decrypted from
            // VncClientControl.Password into DesktopSharingPasswordEncrypted. The backing field is
            // then set to the placeholder so the plain text is not displayed.
            DesktopSharingPassword = AesEncryption.DecryptStringFromBytes(VncClientControl.Password);
            this.desktopSharingPassword = PASSWORD_PLACEHOLDER;
            RaisePropertiesChanged(nameof(DesktopSharingPassword));
        }

        #endregion Desktop Sharing

        #endregion Commands

        #region Private methods

        /// <summary>
        /// Each list starts with a default item, followed by one file item per name in ThemeData.
        /// Example: wallpapers "a.jpg" and "b.jpg" with selected wallpaper "b.jpg" give three
        /// items, with the b.jpg item selected. An unknown or missing name selects the default
        /// item.
        /// </summary>
        private void PopulateThemeLists()
        {
            Log.Debug(this, "Populate Wallpapers and Logo Lists");
            try
            {
                AvailableWallpapers.Clear();
                var noneImageItem = new ImageItemDefault();
                AvailableWallpapers.Add(noneImageItem);
                ThemeData?.AvailableWallpapers?.ForEach(x =>
                {
                    AvailableWallpapers.Add(new ImageItemFile(x));
                });

                AvailableLogos.Clear();
                var noneLogoItem = new ImageItemDefault();
                AvailableLogos.Add(noneLogoItem);
                ThemeData?.AvailableLogos?.ForEach(x =>
                {
                    AvailableLogos.Add(new ImageItemFile(x));
                });

                // Assigning through the properties writes the chosen FileName back into ThemeData.
                SelectedWallpaper = AvailableWallpapers.FirstOrDefault(x => string.Equals(x.FileName, ThemeData?.SelectedWallpaper)) 
                                    ?? noneImageItem;
                
                SelectedLogo = AvailableLogos.FirstOrDefault(x => string.Equals(x.FileName, ThemeData?.SelectedLogo)) 
                               ?? noneLogoItem;
            }
            catch (Exception ex)
            {
                Log.Error(this, "Could not populate image list", ex);

                // After a failure both lists are replaced with empty collections. The notification
                // below is raised in either case.
                AvailableWallpapers = new ObservableCollection<IImageItem>();
                AvailableLogos = new ObservableCollection<IImageItem>();
            }
            RaisePropertiesChanged(nameof(AvailableWallpapers), nameof(AvailableLogos), nameof(SelectedWallpaper), nameof(SelectedLogo));
        }

        private void SetCompatibilityFlags()
        {
            var versionCapabilityTester = new VersionCapabilityTester(this.ServiceVersion, this.ShellVersion);

            this.ShowShowVolumnMixerSetting = versionCapabilityTester.SupportsEditingShowVolumeMixerApp();
            // The open-at-startup option shows only for versions that support it and do not
            // support the quick menu.
            this.ShowOskButtonOpenAtStartupSettting = versionCapabilityTester.SupportsEditingOskButtonOpenAtStartup() 
                                                 && !versionCapabilityTester.SupportsQuickMenu();
            this.ShowVisuNetCcMaxClockSkew = versionCapabilityTester.SupportsEditingVisuNetCcMaxClockSkew();
            this.ShowSecureTunnel = versionCapabilityTester.SupportSecureTunnelSettings();
            this.ShowDesktopSharingPassword = versionCapabilityTester.SupportDesktopSharingPasswordSetting();
            this.ShowNetworkSettings = versionCapabilityTester.SupportsEditingNetworkSettings();
            this.ShowPrevisPinSetting = versionCapabilityTester.SupportsPrevisPinSetting();
            this.ShowFactoryResetPassword = versionCapabilityTester.SupportsFactoryResetPassword();
            this.ShowHideAppsSettings = versionCapabilityTester.SupportsHideSystemToolsAndWedge();
            this.ShowTabTipAsOskSettings = versionCapabilityTester.SupportsTabTipAsOSK();
            this.ShowAutoLogoutSetting = versionCapabilityTester.SupportsAutoLogout();
            this.ShowQuickMenuSettings = versionCapabilityTester.SupportsQuickMenu();
            this.ShowWallpaperLogoSettings = versionCapabilityTester.SupportsWallpaperLogo();
        }

        /// <summary>
        /// Merges by Index, adding only unseen displays; existing entries are neither updated nor
        /// removed. Example: current indices 1 and 2 with new indices 2 and 3 add display 3, giving
        /// 1, 2 and 3.
        /// </summary>
        private void RefreshDisplays(List<Display> availableDisplaysNew)
        {
            foreach (var display in availableDisplaysNew)
            {
                var exists = false;

                foreach (var d in AvailableDisplays)
                {
                    if (display.Index == d.Index)
                    {
                        exists = true;
                    }
                }

                if (!exists)
                {
                    AvailableDisplays.Add(display);
                }
            }

            RaisePropertyChanged(nameof(AvailableDisplays));
        }

        /// <summary>
        /// Copies each display with an unseen Index into the internal collection as a new object
        /// with only name and index.
        /// </summary>
        private void RefreshInternalDisplays()
        {
            foreach (var display in AvailableDisplays)
            {
                var exists = false;

                foreach (var d in availableDisplaysInternal)
                {
                    if (display.Index == d.Index)
                    {
                        exists = true;
                    }
                }

                if (!exists)
                {
                    availableDisplaysInternal.Add(new Display() { DisplayName = display.DisplayName, Index = display.Index });
                }
            }

            RaisePropertyChanged(nameof(AvailableDisplaysInternal));
        }

        /// <summary>
        /// A certificate counts as present when its thumbprint matches, ignoring case, and its
        /// store location and store name are equal. Only certificates that are not present are
        /// added.
        /// </summary>
        private void RefreshSecureTunnelCertificateList(List<CertificateListItem> certificateListNew)
        {
            foreach (var certItem in certificateListNew)
            {
                var exists = false;

                foreach (var d in SecureTunnelCertificateList)
                {
                    if (string.Equals(certItem.Thumbprint, d.Thumbprint, StringComparison.OrdinalIgnoreCase)
                        && certItem.StoreLocation == d.StoreLocation
                        && certItem.StoreName == d.StoreName)
                    {
                        exists = true;
                    }
                }

                if (!exists)
                {
                    this.SecureTunnelCertificateList.Add(certItem);
                }
            }

            RaisePropertyChanged(nameof(SecureTunnelCertificateList));
        }

        /// <summary>
        /// Checks run in order, and the first failure wins; an empty string means valid. Example:
        /// "1234" passes the length checks and fails as all numbers. "ab-" fails only on its last
        /// character. An empty name reports "too short".
        /// </summary>
        private string ValidateComputerName()
        {
            string result = string.Empty;

            if(this.ComputerName.ContainsInvalidCharactersForComputerName())
            {
                result = "Computer Name cannot contain the following characters or a space: .\\/:*?\" &lt; &gt;|,~!@#$%^&amp;\'(){}_";
            }
            else if (this.ComputerName.Length < 2)
            {
                result = "Computer Name is too short (minimum of 2 characters).";
            }
            else if (this.ComputerName.Length > 15)
            {
                result = "Computer Name is too long (maximum of 15 characters).";
            }
            else if (this.ComputerName.ContainsAllNumbers())
            {
                result = "Computer Name cannot be all numbers.";
            }
            else if (this.ComputerName.Length > 0 && !char.IsLetterOrDigit(this.ComputerName[0]))
            {
                result = "Computer Name first character must be alphabetical or numeric.";
            }
            else if (this.ComputerName[this.ComputerName.Length - 1] == '-')
            {
                result = "Computer Name last character must not be a minus sign (-).";
            }
            else if (this.ComputerName.IsReservedComputerNameWord()) 
            {
                result = "Computer Name is a reserved word.";
            }

            return result;
        }

        /// <summary>
        /// Within this class, this is the only place PrevisPinHash is written, so the PIN takes
        /// effect only when the view validates PrevisPin. A null value or the placeholder skips
        /// everything.
        /// </summary>
        private string SetAndValidatePrevisPin()
        {
            string result = string.Empty;

            if (this.PrevisPin != null && this.PrevisPin != PASSWORD_PLACEHOLDER)
            {
                var validator = new SmartScreenSaverPasswordValidator();
                var validationResult = validator.Validate(this.PrevisPin);

                // The validator runs first. Whitespace that it accepts clears the hash, and any
                // other accepted value is hashed into GlobalSettingsData.
                if (validationResult != null)
                {
                    result = Resources.RMShell5.RMShell.Strings.GeneralSettingsView_PrevisPinInvalid;
                }
                else if (string.IsNullOrWhiteSpace(this.PrevisPin))
                {
                    this.GlobalSettingsData.PrevisPinHash = string.Empty;
                }
                else
                {
                    this.GlobalSettingsData.PrevisPinHash = PasswordHashingService.HashPassword(this.PrevisPin);
                }
            }

            return result;
        }

        /// <summary>
        /// Wraps each stored adapter in a view model, keeping the original order.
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
        /// Exports each adapter view model back into a plain NetworkAdapterInformation, keeping the
        /// order.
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

        private bool IsProLicense(string licenseKey)
        {
            // An unparsable or missing ShellVersion falls back to 1.0.0 for the license lookup.
            var exists = Version.TryParse(this.ShellVersion, out var version);
            if (!exists)
            {
                version = new Version(1, 0, 0);
            }

            var licenseInfo = LicenseInformationService.GetLicenseInformation(licenseKey, version);

            // Enum.HasFlag is true only when all bits of ProMask are set in the result.
            return licenseInfo.HasFlag(LicenseInfoEnum.ProMask);
        }
        
        private void LicensesOnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            this.RaisePropertyChanged(nameof(IsProLicenseInstalled));
        }

        #endregion Private Methods

        #region IDataErrorInfo

        /// <summary>
        /// Validates ComputerName and PrevisPin; any other column returns null and is recorded as
        /// valid. Validating PrevisPin also stores its hash as a side effect.
        /// </summary>
        public string this[string columnName]
        {
            get
            {
                Log.Debug(this, "Validate " + columnName);

                string result = null;
                if (columnName == nameof(ComputerName))
                {
                    var nameResult = ValidateComputerName();
                    if (!string.IsNullOrEmpty(nameResult))
                        result = nameResult;
                }
                else if (columnName == nameof(PrevisPin))
                {
                    var pinResult = SetAndValidatePrevisPin();
                    if (!string.IsNullOrEmpty(pinResult))
                        result = pinResult;
                }

                // IsInvalid keeps a result per column. IsError is set while any column is invalid.
                IsInvalid[columnName] = result != null;
                IsError = IsInvalid.Values.Any(x => x);

                return result;
            }
        }
        public string Error { get; }

        #endregion IDataErrorInfo

        #region IDbAware
        /// <summary>
        /// Resetting the status to NotStarted also disables PartialRefreshAsync until a refresh
        /// sees Online again.
        /// </summary>
        private void ClearData()
        {
            // The Unknown status keeps CanPartialRefreshAsync false.
            this.cachedConnectionStatus = ConnectionStatus.Unknown;

            this.ShellVersion = null;
            this.ServiceVersion = null;

            //Network Settings
            this.ComputerName = string.Empty;
            this.ComputerDescription = string.Empty;
            this.PrimaryDnsSuffix = string.Empty;

            //General Settings
            this.GlobalSettingsData = null;

            //Sharing Settings
            this.MouseSettingsData = null;
            this.KeyboardSettingsData = null;
            this.ProxySettingsData = null;
            this.VisuNetCCSettingsData = null;

            //Secure Tunnel Settings
            this.SecureTunnelServerData = null;

            //Theming
            this.ThemeData = null;

            //Security Settings
            this.SecuritySettingsData = null;
        }

        /// <summary>
        /// Updates the cached status, which CanPartialRefreshAsync reads, and the version strings.
        /// Errors, including a missing row, are only logged.
        /// </summary>
        public void RefreshData()
        {
            try
            {
                using (var db = dbProvider.GetDb())
                {
                    var mtDevice = db.Devices.Include(x => x.OfflineData).First(x => x.Id == deviceId);

                    cachedConnectionStatus = mtDevice.Status;
                    ShellVersion = mtDevice.OfflineData.LastShellVersion;
                    ServiceVersion = mtDevice.OfflineData.LastServiceVersion;
                }
            }
            catch (Exception ex)
            {
                Log.Error(this, "Could not update offline data view.", ex);
            }
        }

        public void RegisterMessages()
        {
            // Registration happens only when a messenger was resolved. UnregisterMessages has to
            // use the same handlers to detach them.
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
            // Only Changed messages for this device trigger a refresh, including the one SaveData
            // sends.
            if (obj.DeviceId == this.deviceId && obj.DeviceChangeType == DeviceChangeType.Changed)
            {
                this.RefreshData();
            }
        }

        private void OnProjectLoadedMessage(DbProjectChangedMessage obj)
        {
            // The message content is not checked, so every project change triggers RefreshData.
            this.RefreshData();
        }

        #endregion
    }
}
