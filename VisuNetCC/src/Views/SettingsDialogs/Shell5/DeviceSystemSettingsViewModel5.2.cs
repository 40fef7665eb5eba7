/*
 * Backs a settings dialog that edits one remote device's stored offline configuration. LoadData
 * copies the device's offline data from the database into bindable properties, the property
 * setters write edits into the loaded data contracts, and SaveData writes everything back, marks
 * the record dirty and broadcasts a device-changed message. Capability flags, computed once from
 * the loaded shell and service versions, decide which settings the view may edit. Stored passwords
 * are never shown in plain form: a placeholder marks that one exists, and newly typed input is
 * encrypted or hashed before it is stored. PartialRefreshAsync can pull display and certificate
 * lists from the live device and merges new entries without removing old ones.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using DevExpress.Mvvm;
using DevExpress.Mvvm.DataAnnotations;
using DevExpress.Mvvm.POCO;
using Microsoft.EntityFrameworkCore;
using RMShell.FactoryReset.Shared.Services;
using VisuNetCC.CommunicationServices;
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

namespace VisuNetCC.Views.SettingsDialogs.Shell5;

/// <summary>
/// The POCOViewModel attribute lets DevExpress generate a subclass at runtime whose virtual
/// properties raise change notifications, which is why the constructor is protected and instances
/// come from Create.
/// </summary>
[POCOViewModel]
public class DeviceSystemSettingsViewModel5 : DeviceSystemSettingsBase, IDataErrorInfo, IDbDataAware
{
    /// <summary>
    /// Database key of the device being edited; every load, save, refresh and message filter uses
    /// it.
    /// </summary>
    private readonly int deviceId;
    /// <summary>
    /// Connection status read by LoadData or RefreshData; only Online enables the partial refresh
    /// command.
    /// </summary>
    private ConnectionStatus cachedConnectionStatus;
    private readonly IDialogService dialogService;
    private readonly IDbProvider dbProvider;
    private bool isDesktopSharingEnabled;
    /// <summary>
    /// Separate copy of the display list for the share-display picker; it starts empty and is
    /// filled by RefreshInternalDisplays.
    /// </summary>
    private ObservableCollection<Display> availableDisplaysInternal = new();
    /// <summary>
    /// Last validation result per property name from the indexer; IsError is true while any entry
    /// is true.
    /// </summary>
    protected readonly Dictionary<string, bool> IsInvalid = new();
    /// <summary>
    /// Written by the DesktopSharingShareDisplayInternal setter, but that property's getter
    /// recomputes its result from DesktopSharingShareDisplay instead of reading this field.
    /// </summary>
    private Display desktopSharingShareDisplayInternal;
    /// <summary>
    /// Shown in a password box in place of a stored secret; every password setter ignores it, so
    /// the stored value stays unchanged until real text is typed.
    /// </summary>
    public const string PasswordPlaceholder = "(XXXXX)";
    private ObservableCollection<CertificateListItem> secureTunnelCertificateList;
    private CertificateListItem selectedSecureTunnelCertificateListItem;
    private string engineerPassword;
    private string administratorPassword;
    /// <summary>
    /// Held as typed; it is validated and hashed with a fresh salt only in SaveData.
    /// </summary>
    private string factoryResetPasswordPlain;
    private string desktopSharingPassword;
    private IImageItem selectedWallpaper;
    private IImageItem selectedLogo;
    private readonly IMessenger messenger;
    private readonly IMessageBoxService messageBoxService;
    private readonly ILicenseService licenseService;
    private readonly LicenseChecker licenseChecker;

    public static DeviceSystemSettingsViewModel5 Create(int deviceId, IDialogService dialogService)
    {
        // Instances must come from here so the generated subclass is used; a directly constructed
        // instance would have properties without change notification.
        return ViewModelSource.Create(() => new DeviceSystemSettingsViewModel5(deviceId, dialogService));
    }

    public virtual ObservableCollection<string> Licenses { get; set; } = new ObservableCollection<string>();
    public virtual ObservableCollection<string> AvailableLanguages { get; set; } = new ObservableCollection<string>();
    /// <summary>
    /// Current desktop-sharing password as AES-encrypted bytes; empty until loaded or set, and
    /// Base64-encoded into the database on save.
    /// </summary>
    public byte[] DesktopSharingPasswordEncrypted { get; set; } = Array.Empty<byte>();
    public virtual ObservableCollection<IImageItem> AvailableWallpapers { get; set; } = new ObservableCollection<IImageItem>();
    public virtual ObservableCollection<IImageItem> AvailableLogos { get; set; } = new ObservableCollection<IImageItem>();
    public virtual bool ShowPrevisPinSetting { get; protected set; } = true;
    protected DeviceSystemSettingsViewModel5(int deviceId, IDialogService dialogService)
    {
        this.deviceId = deviceId;
        this.dialogService = dialogService;
        dbProvider = IoC.Instance.Get<IDbProvider>();
        messenger = IoC.Instance.Get<IMessenger>();
        messageBoxService = IoC.Instance.Get<IMessageBoxService>();
        licenseService = IoC.Instance.Get<ILicenseService>();
        licenseChecker = IoC.Instance.Get<LicenseChecker>();
        LoadData();
        // LoadData must run first because the flags are derived from the ShellVersion and
        // ServiceVersion it reads.
        SetCompatibilityFlags();
    }

    /// <summary>
    /// Name of the remote management device.
    /// </summary>
    public virtual string ComputerName { get; set; }

    /// <summary>
    /// Description of the remote management device.
    /// </summary>
    public virtual string ComputerDescription { get; set; }

    /// <summary>
    /// The shell version
    /// </summary>
    public virtual string ShellVersion { get; set; }

    /// <summary>
    /// The service version
    /// </summary>
    public virtual string ServiceVersion { get; set; }

    /// <summary>
    /// The primary dns suffix of the rm device. Can be empty.
    /// </summary>
    public virtual string PrimaryDnsSuffix { get; set; }

    public virtual GlobalSettingsDataContract GlobalSettingsData { get; set; }

    public virtual string PrevisPin { get; set; }

    /// <summary>
    /// Recomputed on every read by checking each key; LicensesOnCollectionChanged raises its change
    /// notification because nothing else does when keys are added.
    /// </summary>
    public virtual bool IsProLicenseInstalled => Licenses.Any(IsProLicense);

    public virtual List<Display> AvailableDisplays { get; set; }

    public virtual ObservableCollection<Display> AvailableDisplaysInternal
    {
        get
        {
            // Rebuilt when the backing collection is null, or when source displays exist but none
            // have been copied yet; otherwise the existing copy is returned as is.
            if (availableDisplaysInternal == null || (AvailableDisplays != null && availableDisplaysInternal.Count == 0))
            {
                availableDisplaysInternal = new ObservableCollection<Display>();
                RefreshInternalDisplays();
            }
            return availableDisplaysInternal;
        }
    }

    public virtual bool HideSystemToolsFromOperator
    {
        // Reads as false when the device never stored a value; the setter stores null instead of
        // the choice when the device cannot edit this setting, so the choice is not persisted.
        get { return GlobalSettingsData.HideSystemToolsFromOperator ?? false; }
        set { GlobalSettingsData.HideSystemToolsFromOperator = ShowHideAppsSettings ? value : null; }
    }

    public virtual bool HideIpAddressFromAboutTile
    {
        get { return GlobalSettingsData.HideIpAddressFromAboutTile ?? false; }
        set { GlobalSettingsData.HideIpAddressFromAboutTile = ShowHideAppsSettings ? value : null; }
    }

    public virtual bool HideWedgeAppFromOperator
    {
        get { return GlobalSettingsData.HideWedgeAppFromOperator ?? false; }
        set { GlobalSettingsData.HideWedgeAppFromOperator = ShowHideAppsSettings ? value : null; }
    }

    public virtual bool UseTabTipAsOsk
    {
        get { return GlobalSettingsData.UseTabTipAsOsk ?? false; }
        // Same rule as above, gated by the TabTip capability flag instead of the hide-apps flag.
        set { GlobalSettingsData.UseTabTipAsOsk = ShowTabTipAsOskSettings ? value : null; }
    }

    public virtual MouseSettingsDataContracts MouseSettingsData { get; set; }

    public virtual KeyboardSettingsDataContract KeyboardSettingsData { get; set; }

    public virtual ProxySettingsDataContract ProxySettingsData { get; set; }

    public virtual VisunetCCSettingsDataContract VisuNetCCSettingsData { get; set; }

    public virtual NetworkAdapterInformationViewModel[] NetworkAdapterInfo { get; set; }

    public virtual bool IsDesktopSharingEnabled
    {
        get => isDesktopSharingEnabled;
        set
        {
            SetProperty(ref isDesktopSharingEnabled, value);
            // Switching desktop sharing also switches the secure tunnel service, so
            // SecureTunnelServerData must already be loaded before this is set.
            SecureTunnelServiceEnabled = value;
        }
    }

    public virtual int DesktopSharingShareDisplay { get; set; }

    public virtual Display DesktopSharingShareDisplayInternal
    {
        get
        {
            // Falls back to an entry for index 0 named Share all displays when the stored index
            // matches no known display, e.g. stored index 3 while only displays 1 and 2 are known.
            Display shareDisplay = AvailableDisplaysInternal.FirstOrDefault(d => d.Index == DesktopSharingShareDisplay);

            if (shareDisplay == null)
            {
                shareDisplay = new Display
                {
                    DisplayName = "Share all displays",
                    Index = 0
                };
            }

            return shareDisplay;
        }
        set
        {
            // A null selection is ignored, so the stored screen index keeps its last value.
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
            // null and the placeholder leave both the plain text and the encrypted bytes
            // unchanged.
            if (value == null || value == PasswordPlaceholder)
            {
                return;
            }

            // Encrypted on every accepted change; SaveData stores only these bytes, never the
            // plain text.
            DesktopSharingPasswordEncrypted = AesEncryption.EncryptStringToBytes(value);
            SetProperty(ref desktopSharingPassword, value);
        }
    }

    public virtual bool DesktopSharingPasswordIsEnabled { get; set; }

    public virtual SecureTunnelServerDataContract SecureTunnelServerData { get; set; }

    public virtual bool SecureTunnelServiceEnabled
    {
        get => SecureTunnelServerData.SecureTunnelServiceEnabled;
        set
        {
            SecureTunnelServerData.SecureTunnelServiceEnabled = value;
            // Also raises the dependent enabled flag for the certificate list.
            RaisePropertiesChanged("SecureTunnelServiceEnabled", "SecureTunnelCertificateListIsEnabled");
        }
    }

    public virtual bool SecureTunnelUseDefaultCertificate
    {
        get => SecureTunnelServerData.UseDefaultCertificate;
        set
        {
            SecureTunnelServerData.UseDefaultCertificate = value;
            RaisePropertiesChanged("SecureTunnelUseDefaultCertificate", "SecureTunnelCertificateListIsEnabled");
        }
    }

    public virtual ObservableCollection<CertificateListItem> SecureTunnelCertificateList
    {
        get
        {
            // Built once from the loaded contract's list; later additions go into this collection
            // and are copied back to the contract in SaveData.
            if (secureTunnelCertificateList != null)
            {
                return secureTunnelCertificateList;
            }

            secureTunnelCertificateList = new ObservableCollection<CertificateListItem>();

            foreach (CertificateListItem item in SecureTunnelServerData.CertificateList)
            {
                secureTunnelCertificateList.Add(item);
            }

            return secureTunnelCertificateList;
        }
        set => SetProperty(ref secureTunnelCertificateList, value);
    }

    public virtual CertificateListItem SelectedSecureTunnelCertificateListItem
    {
        get
        {
            // Resolved lazily by matching the stored thumbprint without regard to case; if several
            // items match the last one wins, and if none match the result stays null and the
            // search repeats on the next read.
            if (selectedSecureTunnelCertificateListItem == null)
            {
                foreach (CertificateListItem item in SecureTunnelCertificateList)
                {
                    if (string.Equals(item.Thumbprint, SecureTunnelServerData.CertificateThumbprint, StringComparison.OrdinalIgnoreCase))
                    {
                        selectedSecureTunnelCertificateListItem = item;
                    }
                }
            }

            return selectedSecureTunnelCertificateListItem;
        }
        set
        {
            // The contract is rewritten only when thumbprint, store location or store name
            // differs, so re-selecting the current certificate leaves it as loaded.
            if (!string.Equals(value.Thumbprint, SecureTunnelServerData.CertificateThumbprint, StringComparison.OrdinalIgnoreCase) || value.StoreLocationValue != SecureTunnelServerData.CertificateStoreLocation || value.StoreNameValue != SecureTunnelServerData.CertificateStoreName)
            {
                SecureTunnelServerData.CertificateThumbprint = value.Thumbprint;
                SecureTunnelServerData.CertificateStoreLocation = value.StoreLocationValue;
                SecureTunnelServerData.CertificateStoreName = value.StoreNameValue;
            }
            SetProperty(ref selectedSecureTunnelCertificateListItem, value);
        }
    }

    public virtual bool SecureTunnelCertificateListIsEnabled
    {
        // The list is editable only when the tunnel is on and a custom certificate is chosen.
        get { return SecureTunnelServerData.SecureTunnelServiceEnabled && !SecureTunnelUseDefaultCertificate; }
    }

    public virtual ThemeDataContract ThemeData { get; internal set; }

    public virtual IImageItem SelectedWallpaper
    {
        get => selectedWallpaper;
        set
        {
            // Copies the chosen file name into the theme contract so SaveData persists it; without
            // theme data only the selection changes.
            if (ThemeData != null)
            {
                ThemeData.SelectedWallpaper = value.FileName;
            }

            SetProperty(ref selectedWallpaper, value, () => SelectedWallpaper);
        }
    }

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

    public virtual SecuritySettingsDataContract SecuritySettingsData { get; set; }

    public virtual string AdministratorPassword
    {
        get => administratorPassword;
        set
        {
            if (value == null || value == PasswordPlaceholder)
            {
                return;
            }
            // Stored at once as Base64 of the encrypted bytes in the security contract, so the
            // plain text lives only in this view model's field.
            SecuritySettingsData.AdministratorPassword = Convert.ToBase64String(AesEncryption.EncryptStringToBytes(value));
            SetProperty(ref administratorPassword, value);
        }
    }

    public virtual string EngineerPassword
    {
        get => engineerPassword;
        set
        {
            if (value == null || value == PasswordPlaceholder)
            {
                return;
            }
            SecuritySettingsData.EngineerPassword = Convert.ToBase64String(AesEncryption.EncryptStringToBytes(value));
            SetProperty(ref engineerPassword, value);
        }
    }

    public virtual string FactoryResetPasswordPlain
    {
        get => factoryResetPasswordPlain;
        set
        {
            if (value == null || value == PasswordPlaceholder)
            {
                return;
            }

            // Unlike the other passwords this is neither encrypted nor hashed here; SaveData
            // validates and hashes it.
            SetProperty(ref factoryResetPasswordPlain, value);
        }
    }

    /// <summary>
    /// These visibility flags are set once by SetCompatibilityFlags from the device's versions.
    /// </summary>
    public virtual bool ShowShowVolumnMixerSetting { get; protected set; }

    public virtual bool ShowOskButtonOpenAtStartupSettting { get; protected set; }

    public virtual bool ShowVisuNetCcMaxClockSkew { get; protected set; }

    public virtual bool ShowSecureTunnel { get; protected set; }

    public virtual bool ShowDesktopSharingPassword { get; protected set; }

    public virtual bool ShowNetworkSettings { get; protected set; }

    public virtual bool ShowFactoryResetPassword { get; protected set; }

    public virtual bool ShowAutoLogoutSetting { get; protected set; }

    public virtual bool ShowHideAppsSettings { get; protected set; }

    public virtual bool ShowTabTipAsOskSettings { get; protected set; }

    public virtual bool ShowQuickMenuSettings { get; protected set; }

    public virtual bool ShowWallpaperLogoSettings { get; protected set; }

    /// <summary>
    /// Recomputed by the indexer after each property validation.
    /// </summary>
    public override bool IsError { get; set; }

    public void OnViewLoaded()
    {
        Log.Debug(this, "OnViewLoaded()");
        // Subscribed only while the view is shown and removed in OnViewUnloaded, so
        // IsProLicenseInstalled is re-raised only for changes made while loaded.
        Licenses.CollectionChanged += LicensesOnCollectionChanged;
    }

    public void OnViewUnloaded()
    {
        Log.Debug(this, "OnViewUnloaded()");
        Licenses.CollectionChanged -= LicensesOnCollectionChanged;
    }

    public override void SaveData()
    {
        Log.Debug(this, "Save date into the database.");
        try
        {
            using (VisuNetCC.Db.Db db = dbProvider.GetDb())
            {
                // First throws when the device row is missing; the catch below logs it and nothing
                // is saved or broadcast.
                DeviceModel dm = db.Devices.Include(x => x.OfflineData).First(x => x.Id == deviceId);

                dm.OfflineData.OfflineData.ComputerName = ComputerName;
                dm.OfflineData.OfflineData.ComputerDescription = ComputerDescription;
                dm.OfflineData.OfflineData.PrimaryDnsSuffix = PrimaryDnsSuffix;
                dm.OfflineData.OfflineData.GlobalSettings = GlobalSettingsData;
                dm.OfflineData.OfflineData.MouseSettings = MouseSettingsData;
                dm.OfflineData.OfflineData.KeyboardSettings = KeyboardSettingsData;
                dm.OfflineData.OfflineData.ProxySettings = ProxySettingsData;
                dm.OfflineData.OfflineData.VisunetCCSettings = VisuNetCCSettingsData;
                dm.OfflineData.OfflineData.SecureTunnelServerInformation = SecureTunnelServerData;
                // Replaces the contract's certificate list with the merged collection, which may
                // hold entries added by refreshes.
                dm.OfflineData.OfflineData.SecureTunnelServerInformation.CertificateList = SecureTunnelCertificateList.ToList();
                dm.OfflineData.OfflineData.Theme = ThemeData;
                dm.OfflineData.OfflineData.SecuritySettings = SecuritySettingsData;
                dm.OfflineData.OfflineData.NetworkAdapterInfo = GetNetworkAdapterInformations(NetworkAdapterInfo);
                dm.OfflineData.OfflineData.LicenseKeys = Licenses.ToArray();

                dm.OfflineData.OfflineData.DesktopSharingEnabled = IsDesktopSharingEnabled;
                dm.OfflineData.OfflineData.DesktopSharingScreen = DesktopSharingShareDisplay;
                // Stores the encrypted bytes as Base64; an empty array gives an empty string.
                dm.OfflineData.OfflineData.DesktopSharingPassword = Convert.ToBase64String(DesktopSharingPasswordEncrypted);

                // The placeholder means the stored hash is kept; only newly typed text is
                // validated and hashed.
                if (FactoryResetPasswordPlain != null && FactoryResetPasswordPlain != PasswordPlaceholder)
                {
                    PasswordValidatorBase validator = new FactoryResetPasswordValidator();
                    var errorCode = validator.Validate(FactoryResetPasswordPlain);

                    if (errorCode == null)
                    {
                        // A new salt on each save means the same password yields a different
                        // stored hash every time; salt and hash go onto the security settings
                        // assigned above.
                        string salt = FactoryResetPasswordService.GenerateSalt();
                        string hashedPassword = FactoryResetPasswordService.HashPassword(FactoryResetPasswordPlain, salt);

                        dm.OfflineData.OfflineData.SecuritySettings.FactoryResetSalt = salt;
                        dm.OfflineData.OfflineData.SecuritySettings.FactoryResetPassword = hashedPassword;
                    }
                    else
                    {
                        // On failure only a message is shown; the other settings are still saved
                        // and the previous hash is kept.
                        this.messageBoxService.Show("The Factory Reset Password have to be at least 6 characters long.", "Error Factory Reset Password", MessageBoxButton.OK, MessageBoxImage.Hand);
                    }
                }

                // Marks the offline record as changed before both entities are updated and written
                // in one SaveChanges call.
                dm.OfflineData.IsDirty = true;
                db.Devices.Update(dm);
                db.OfflineData.Update(dm.OfflineData);
                db.SaveChanges();
            }

            // Sent after the database context is disposed; this view model's own handler then
            // calls RefreshData, which rereads only status and versions.
            this.messenger.Send(new DbDeviceChangedMessage(deviceId, DeviceChangeType.Changed));

            // Scan for new licences which have been added to the device
            licenseService.ScanForNewLicensesOnDevice(deviceId);

            // Runs after the license scan; a duplicate only opens a dialog and does not undo the
            // save.
            if (licenseChecker.RMHasDuplicatedLicense(deviceId))
            {
                IoC.Instance.Get<DuplicatedLicenseKeyDialog>().Show();
            }
        }
        catch(Exception ex)
        {
            // Any failure, including a missing device, is only logged; no message reaches the
            // user.
            Log.Error(this, "Could not update offline data view.", ex);
        }
    }

    public void LoadData()
    {
        Log.Debug(this, "Load date from the database.");
        try
        {
            // Used only to decide whether to show the placeholder; it is never put into a bound
            // property.
            string desktopSharingPasswordPlainFromDb = null;

            using (VisuNetCC.Db.Db db = dbProvider.GetDb())
            {
                DeviceModel dm = db.Devices.Include(x => x.OfflineData).First(x => x.Id == deviceId);

                cachedConnectionStatus = dm.Status;
                ShellVersion = dm.OfflineData.LastShellVersion;
                ServiceVersion = dm.OfflineData.LastServiceVersion;

                ComputerName = dm.OfflineData.OfflineData.ComputerName;
                ComputerDescription = dm.OfflineData.OfflineData.ComputerDescription;
                PrimaryDnsSuffix = dm.OfflineData.OfflineData.PrimaryDnsSuffix;
                GlobalSettingsData = dm.OfflineData.OfflineData.GlobalSettings;
                MouseSettingsData = dm.OfflineData.OfflineData.MouseSettings;
                KeyboardSettingsData = dm.OfflineData.OfflineData.KeyboardSettings;
                ProxySettingsData = dm.OfflineData.OfflineData.ProxySettings;
                VisuNetCCSettingsData = dm.OfflineData.OfflineData.VisunetCCSettings;
                // Must be assigned before IsDesktopSharingEnabled below, whose setter writes into
                // this contract.
                SecureTunnelServerData = dm.OfflineData.OfflineData.SecureTunnelServerInformation;
                ThemeData = dm.OfflineData.OfflineData.Theme;
                SecuritySettingsData = dm.OfflineData.OfflineData.SecuritySettings;
                // A new collection replaces the default one; because the constructor calls this
                // before OnViewLoaded, the CollectionChanged subscription attaches to this
                // instance.
                Licenses = new ObservableCollection<string>(dm.OfflineData.OfflineData.LicenseKeys);
                NetworkAdapterInfo = GetNetworkAdapterInformationViewModels(dm.OfflineData.OfflineData.NetworkAdapterInfo);

                IsDesktopSharingEnabled = dm.OfflineData.OfflineData.DesktopSharingEnabled;
                DesktopSharingShareDisplay = dm.OfflineData.OfflineData.DesktopSharingScreen;
                AvailableDisplays = dm.OfflineData.OfflineData.AvailableDisplays;
                // The stored value must be valid Base64; a failure jumps to the catch and leaves
                // every later property unset.
                DesktopSharingPasswordEncrypted = Convert.FromBase64String(dm.OfflineData.OfflineData.DesktopSharingPassword);
                desktopSharingPasswordPlainFromDb = AesEncryption.DecryptStringFromBytes(Convert.FromBase64String(dm.OfflineData.OfflineData.DesktopSharingPassword));
                // Passes the same list just assigned to AvailableDisplays, so every entry matches
                // itself and nothing is added; the call only raises the change notification before
                // the internal copy is filled.
                RefreshDisplays(dm.OfflineData.OfflineData.AvailableDisplays);
                RefreshInternalDisplays();
                // The list getter first builds from the loaded contract, so this merge finds every
                // entry already present.
                RefreshSecureTunnelCertificateList(dm.OfflineData.OfflineData.SecureTunnelServerInformation.CertificateList);
            }

            // The plain PIN is never loaded; a stored hash shows as the placeholder, which
            // SetAndValidatePrevisPin skips so the hash stays.
            if (!string.IsNullOrEmpty(GlobalSettingsData.PrevisPinHash))
            {
                PrevisPin = PasswordPlaceholder;
            }

            if (!string.IsNullOrEmpty(SecuritySettingsData.EngineerPassword))
            {
                // Backing fields are set directly because the setters ignore the placeholder; the
                // explicit notification updates the view.
                engineerPassword = PasswordPlaceholder;
                RaisePropertyChanged("EngineerPassword");
            }

            if (!string.IsNullOrEmpty(SecuritySettingsData.AdministratorPassword))
            {
                administratorPassword = PasswordPlaceholder;
                RaisePropertyChanged("AdministratorPassword");
            }

            if (!string.IsNullOrEmpty(desktopSharingPasswordPlainFromDb))
            {
                desktopSharingPassword = PasswordPlaceholder;
                RaisePropertyChanged("DesktopSharingPassword");
            }

            if (!string.IsNullOrEmpty(SecuritySettingsData.FactoryResetPassword))
            {
                factoryResetPasswordPlain = PasswordPlaceholder;
                RaisePropertyChanged("FactoryResetPasswordPlain");
            }

            // Runs after ThemeData is loaded, and its selection setters write the resolved file
            // names back into ThemeData.
            PopulateThemeLists();
        }
        catch(Exception ex)
        {
            Log.Error(this, "Could not update offline data view.", ex);
        }
    }

    /// <summary>
    /// DevExpress pairs this with PartialRefreshAsync by name to enable the command.
    /// </summary>
    public bool CanPartialRefreshAsync() => cachedConnectionStatus == ConnectionStatus.Online;

    // Note: Method name must be in the form "[Name]Async" where
    // [Name] is the name of the command
    [Command]
    public async Task PartialRefreshAsync()
    {
        try
        {
            RmDeviceService instance = IoC.Instance.Get<RmDeviceServiceLocator>().GetInstance(deviceId);
            DeviceOfflineModel doff = null;
            // Asks the live device for its current offline data, which is why the command needs an
            // online device.
            DeviceOfflineModel doffNew = await instance.GetDeviceOfflineDataAsync();

            if (doffNew.OfflineData != null)
            {
                // Converted for the project's service version; a null result or missing offline
                // data ends the refresh without changes.
                doff = IoC.Instance.Get<ServiceVersionConverter>().UpdateRmShellInformationForProject(doffNew);
            }
            else
            {
                return;                
            }

            if (doff == null)
            {
                return;
            }
            
            // Only displays and certificates are merged in; settings edited in this dialog are
            // left untouched, and entries are added but never removed.
            RefreshDisplays(doff.OfflineData.AvailableDisplays);
            RefreshInternalDisplays();
            RefreshSecureTunnelCertificateList(doff.OfflineData.SecureTunnelServerInformation.CertificateList);
        }
        catch(Exception ex)
        {
            Log.Error(this, "Could not partial refresh the offline settings.", ex);
        }
    }

    [Command]
    public void OpenAddLicense()
    {
        // Only version 5.0 is passed to the add-license dialog as supported.
        var supportedRmShellVersions = new List<Version> { new (5,0) };

        string newLicenseKey = IoC.Instance.Get<VisuNetCC.Commands.RMDevice.AddLicenseCommand>().Execute(Licenses.ToList(), supportedRmShellVersions);
        if (newLicenseKey == null)
        {
            Log.Debug(this, "Returned license is null. Dialog maybe canceled.");
            return;
        }

        // Adding raises CollectionChanged, which refreshes IsProLicenseInstalled while the view is
        // loaded; the key reaches the database only in SaveData.
        Licenses.Add(newLicenseKey);
    }

    [Command]
    public void DesktopSharingResetPassword()
    {
        // Decrypts the default VNC client password and assigns it through the setter, which
        // re-encrypts it into DesktopSharingPasswordEncrypted.
        DesktopSharingPassword = AesEncryption.DecryptStringFromBytes(VncClientControl.Password);
        // Then replaces the shown text with the placeholder so the default is not displayed; if
        // the setter rejected the value, the encrypted bytes stay as they were.
        desktopSharingPassword = PasswordPlaceholder;
        RaisePropertiesChanged("DesktopSharingPassword");
    }

    private void PopulateThemeLists()
    {
        Log.Debug(this, $"Populate Wallpapers and Logo Lists");
        try
        {
            AvailableWallpapers.Clear();
            var imageItemDefault = new ImageItemDefault();
            // A default item heads each list and is the fallback selection.
            AvailableWallpapers.Add(imageItemDefault);
            ThemeData?.AvailableWallpapers?.ForEach(x => AvailableWallpapers.Add(new ImageItemFile(x)));

            AvailableLogos.Clear();
            var imageItemDefault_2 = new ImageItemDefault();
            AvailableLogos.Add(imageItemDefault_2);
            ThemeData?.AvailableLogos?.ForEach(x => AvailableLogos.Add(new ImageItemFile(x)));

            // Matches by exact file name; with no match or no theme data the default item is
            // chosen, and the setter then writes that item's file name into ThemeData.
            SelectedWallpaper = AvailableWallpapers.FirstOrDefault(x => string.Equals(x.FileName, ThemeData?.SelectedWallpaper)) ?? imageItemDefault;
            SelectedLogo = AvailableLogos.FirstOrDefault(x => string.Equals(x.FileName, ThemeData?.SelectedLogo)) ?? imageItemDefault_2;
        }
        catch(Exception ex)
        {
            Log.Error(this, "Could not populate image list", ex);
            // On failure the lists are replaced with new empty collections, and the notifications
            // below make the view rebind to them.
            AvailableWallpapers = new ObservableCollection<IImageItem>();
            AvailableLogos = new ObservableCollection<IImageItem>();
        }
        RaisePropertiesChanged("AvailableWallpapers", "AvailableLogos", "SelectedWallpaper", "SelectedLogo");
    }

    private void SetCompatibilityFlags()
    {
        var compat = new VersionCapabilityTester(ServiceVersion, ShellVersion);
        this.ShowShowVolumnMixerSetting = compat.SupportsEditingShowVolumeMixerApp();
        // The keyboard-button startup option is shown only when supported and the quick menu is
        // not, so a device with quick menu support hides it.
        this.ShowOskButtonOpenAtStartupSettting = compat.SupportsEditingOskButtonOpenAtStartup() && !compat.SupportsQuickMenu();
        this.ShowVisuNetCcMaxClockSkew = compat.SupportsEditingVisuNetCcMaxClockSkew();
        this.ShowSecureTunnel = compat.SupportSecureTunnelSettings();
        this.ShowDesktopSharingPassword = compat.SupportDesktopSharingPasswordSetting();
        this.ShowNetworkSettings = compat.SupportsEditingNetworkSettings();
        this.ShowPrevisPinSetting = compat.SupportsPrevisPinSetting();
        this.ShowFactoryResetPassword = compat.SupportsFactoryResetPassword();
        this.ShowHideAppsSettings = compat.SupportsHideSystemToolsAndWedge();
        this.ShowTabTipAsOskSettings = compat.SupportsTabTipAsOSK();
        this.ShowAutoLogoutSetting = compat.SupportsAutoLogout();
        this.ShowQuickMenuSettings = compat.SupportsQuickMenu();
        this.ShowWallpaperLogoSettings = compat.SupportsWallpaperLogo();
    }

    private void RefreshDisplays(List<Display> availableDisplaysNew)
    {
        // Merges by display index only: known indexes 1 and 2 plus new 2 and 3 adds just 3; names
        // of existing entries are not updated and nothing is removed.
        foreach (Display displayNew in availableDisplaysNew)
        {
            bool update = false;

            foreach (Display display in AvailableDisplays)
            {
                if (displayNew.Index == display.Index)
                {
                    update = true;
                }
            }

            if (!update)
            {
                AvailableDisplays.Add(displayNew);
            }
        }

        RaisePropertyChanged("AvailableDisplays");
    }

    private void RefreshInternalDisplays()
    {
        // Copies name and index into a new Display for each index not yet present, so the picker
        // list never shares instances with AvailableDisplays.
        foreach (Display display in AvailableDisplays)
        {
            bool update = false;

            foreach (Display display2 in availableDisplaysInternal)
            {
                if (display.Index == display2.Index)
                {
                    update = true;
                }
            }

            if (!update)
            {
                availableDisplaysInternal.Add(new Display
                {
                    DisplayName = display.DisplayName,
                    Index = display.Index
                });
            }
        }

        RaisePropertyChanged("AvailableDisplaysInternal");
    }

    private void RefreshSecureTunnelCertificateList(List<CertificateListItem> certificateListNew)
    {
        // An entry counts as present when thumbprint (ignoring case), store location and store
        // name all match; the same thumbprint in another store is added separately.
        foreach (CertificateListItem item in certificateListNew)
        {
            bool update = false;

            foreach (CertificateListItem downloaded in SecureTunnelCertificateList)
            {
                if (string.Equals(item.Thumbprint, downloaded.Thumbprint, StringComparison.OrdinalIgnoreCase) && item.StoreLocation == downloaded.StoreLocation && item.StoreName == downloaded.StoreName)
                {
                    update = true;
                }
            }

            if (!update)
            {
                SecureTunnelCertificateList.Add(item);
            }
        }

        RaisePropertyChanged("SecureTunnelCertificateList");
    }

    private string ValidateComputerName()
    {
        string storedErrors = string.Empty;

        // Checks run in order and only the first failing rule's message is returned; a valid name
        // gives an empty string.
        if (ComputerName.ContainsInvalidCharactersForComputerName())
        {
            storedErrors = "Computer Name cannot contain the following characters or a space: .\\/:*?\" &lt; &gt;|,~!@#$%^&amp;'(){}_";
        }
        else if (ComputerName.Length < 2)
        {
            storedErrors = "Computer Name is too short (minimum of 2 characters).";
        }
        else if (ComputerName.Length > 15)
        {
            storedErrors = "Computer Name is too long (maximum of 15 characters).";
        }
        else if (ComputerName.ContainsAllNumbers())
        {
            storedErrors = "Computer Name cannot be all numbers.";
        }
        else if (ComputerName.Length > 0 && !char.IsLetterOrDigit(ComputerName[0]))
        {
            storedErrors = "Computer Name first character must be alphabetical or numeric.";
        }
        else if (ComputerName[ComputerName.Length - 1] == '-')
        {
            storedErrors = "Computer Name last character must not be a minus sign (-).";
        }
        else if (ComputerName.IsReservedComputerNameWord())
        {
            storedErrors = "Computer Name is a reserved word.";
        }

        return storedErrors;
    }

    /// <summary>
    /// Validation with a side effect: a valid new PIN is hashed into GlobalSettingsData while the
    /// binding validates, so the hash changes before SaveData runs.
    /// </summary>
    private string SetAndValidatePrevisPin()
    {
        string storedErrors = string.Empty;

        // null and the placeholder leave the stored hash as is.
        if (PrevisPin != null && PrevisPin != PasswordPlaceholder)
        {
            PasswordValidatorBase currentValidator = new SmartScreenSaverPasswordValidator();
            var errorCode = currentValidator.Validate(PrevisPin);

            if (errorCode != null)
            {
                storedErrors = Strings.GeneralSettingsView_PrevisPinInvalid;
            }
            else if (string.IsNullOrWhiteSpace(PrevisPin))
            {
                GlobalSettingsData.PrevisPinHash = string.Empty;
            }
            else
            {
                GlobalSettingsData.PrevisPinHash = PasswordHashingService.HashPassword(PrevisPin);
            }
        }
        return storedErrors;
    }

    /// <summary>
    /// Wraps each stored adapter for editing; SaveData reverses this through
    /// GetNetworkAdapterInformations, which calls Export on each.
    /// </summary>
    private NetworkAdapterInformationViewModel[] GetNetworkAdapterInformationViewModels(NetworkAdapterInformation[] adapters)
    {
        List<NetworkAdapterInformationViewModel> guiList = new List<NetworkAdapterInformationViewModel>();
        foreach (NetworkAdapterInformation adapter in adapters)
        {
            guiList.Add(new NetworkAdapterInformationViewModel(adapter));
        }

        return guiList.ToArray();
    }

    private NetworkAdapterInformation[] GetNetworkAdapterInformations(NetworkAdapterInformationViewModel[] adapterViewModels)
    {
        List<NetworkAdapterInformation> rmDataList = new List<NetworkAdapterInformation>();
        foreach (NetworkAdapterInformationViewModel guiAdapter in adapterViewModels)
        {
            rmDataList.Add(guiAdapter.Export());
        }

        return rmDataList.ToArray();
    }

    private bool IsProLicense(string licenseKey)
    {
        // An unparsable shell version, e.g. null or "abc", is treated as 1.0.0.
        if (!Version.TryParse(ShellVersion, out Version shellVersion))
        {
            // By default, we assume the shellVersion 1.0.0
            shellVersion = new Version(1, 0, 0);
        }

        LicenseInfoEnum licenseInfo = LicenseInformationService.GetLicenseInformation(licenseKey, shellVersion);

        return licenseInfo.HasFlag(LicenseInfoEnum.isPro);
    }

    private void LicensesOnCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
    {
        RaisePropertyChanged(nameof(IsProLicenseInstalled));
    }

    /// <summary>
    /// Called by the bindings per property: only ComputerName and PrevisPin can produce errors, and
    /// every other name is recorded as valid.
    /// </summary>
    public string this[string columnName]
    {
        get
        {
            Log.Debug(this, $"Validate {columnName}");
            string result = null;

            if (columnName == "ComputerName")
            {
                string computerNameError = ValidateComputerName();
                if (!string.IsNullOrEmpty(computerNameError))
                {
                    result = computerNameError;
                }
            }
            else if (columnName == "PrevisPin")
            {
                string previsPinError = SetAndValidatePrevisPin();
                if (!string.IsNullOrEmpty(previsPinError))
                {
                    result = previsPinError;
                }
            }

            // Each result is remembered so IsError reflects all validated properties, e.g. an
            // invalid ComputerName keeps IsError true while PrevisPin validates cleanly, until
            // ComputerName is validated again.
            IsInvalid[columnName] = result != null;
            IsError = IsInvalid.Values.Any(x => x);
            return result;
        }
    }

    public string Error { get; }

    private void ClearData()
    {
        cachedConnectionStatus = ConnectionStatus.Unknown;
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

    /// <summary>
    /// Lighter than LoadData: rereads only status and versions, so edits in progress stay; the
    /// compatibility flags are not recomputed.
    /// </summary>
    public void RefreshData()
    {
        try
        {
            using VisuNetCC.Db.Db db = dbProvider.GetDb();
            DeviceModel dm = db.Devices.Include(x => x.OfflineData).First(x => x.Id == deviceId);
            cachedConnectionStatus = dm.Status;
            ShellVersion = dm.OfflineData.LastShellVersion;
            ServiceVersion = dm.OfflineData.LastServiceVersion;
        }
        catch(Exception ex)
        {
            Log.Error(this, "Could not update offline data view.", ex);
        }
    }

    #region IDbDataAware

    public void RegisterMessages()
    {
        // The null-conditional calls make registration do nothing when no messenger was resolved.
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
        // Only a Changed message for this device triggers a refresh; other change types and
        // devices are ignored.
        if (obj.DeviceId == this.deviceId && obj.DeviceChangeType == DeviceChangeType.Changed)
        {
            this.RefreshData();
        }
    }

    private void OnProjectLoadedMessage(DbProjectChangedMessage obj)
    {
        // Any project change refreshes, without checking which project or device it concerns.
        this.RefreshData();
    }

    #endregion IDbDataAware
}
