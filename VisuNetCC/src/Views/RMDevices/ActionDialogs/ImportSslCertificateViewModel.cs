/*
 * Backs a dialog for importing a certificate file into a remote device's certificate store,
 * tracking the chosen file, password, store location and store name. On load it asks the device
 * database which store locations the device supports, then asks the device service for the store
 * names under the current location and preselects the first. Changing the store location later
 * reloads the store names on a background task. The open-file dialog service is fetched in
 * OnViewLoaded, so Browse depends on that command having run first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;
using DevExpress.Mvvm;
using DevExpress.Mvvm.DataAnnotations;
using DevExpress.Mvvm.POCO;
using Microsoft.EntityFrameworkCore;
using VisuNetCC.CommunicationServices;
using VisuNetCC.Db;
using VisuNetCC.Db.Interfaces;
using VisuNetCC.Db.Models;
using VisuNetCC.Infrastructure;
using VisuNetCC.Models;

namespace VisuNetCC.Views.RMDevices.ActionDialogs
{
    [POCOViewModel]
    public class ImportSslCertificateViewModel : ViewModelBase
    {
        private IFileInfo certificateFile;
        private List<string> remoteCertificateStores;
        private string certificateStore;
        private string certificatePassword;
        private StoreLocation storeLocation;
        /// <summary>
        /// Set to false when a store-name request starts and to true when it returns or when the
        /// background reload fails.
        /// </summary>
        private bool notReceivingData;
        private readonly RmDeviceService rmDeviceService;
        private List<StoreLocation> storeLocations;
        private readonly IDbProvider dbProvider;
        private readonly int deviceId;

        /// <summary>
        /// Builds the instance through ViewModelSource so the POCO view model gets its generated
        /// command and service support; runtime callers should use this rather than calling the
        /// constructor directly.
        /// </summary>
        public static ImportSslCertificateViewModel Create(int deviceId)
        {
            return ViewModelSource.Create(() => new ImportSslCertificateViewModel(deviceId));
        }

        /// <summary>
        /// Exists only for the designer: outside design mode it throws, so a view model without a
        /// device id cannot be created at runtime.
        /// </summary>
        protected ImportSslCertificateViewModel()
        {
            if (!IsInDesignMode)
            {
                throw new InvalidOperationException();
            }
        }

        public ImportSslCertificateViewModel(int deviceId)
        {
            this.deviceId = deviceId;
            // Written to the field, not the property, so no store-name reload starts here;
            // OnViewLoaded does the first load for LocalMachine.
            storeLocation = StoreLocation.LocalMachine;
            // The device service is resolved once per device id, and every later store-name
            // request goes through it.
            rmDeviceService = IoC.Instance.Get<RmDeviceServiceLocator>().GetInstance(deviceId);
            dbProvider = IoC.Instance.Get<IDbProvider>();
        }

        /// <summary>
        /// Reads the device and its online data in a short-lived database context. Returns both
        /// locations unless the version tester reports LocalMachine-only support. FirstAsync throws
        /// when no device has this id, so that case never reaches the fallback.
        /// </summary>
        private async Task<List<StoreLocation>> GetStoreLocationsAsync()
        {
            using (Db.Db db = dbProvider.GetDb())
            {
                DeviceModel device = await db.Devices.Include(x => x.OnlineData).FirstAsync(x => x.Id == deviceId);
                // Without both a service version and a shell version the capability cannot be
                // tested, so the error is logged and both locations are offered.
                if (device?.OnlineData?.CurrentServiceVersion == null
                 || device?.OnlineData?.OnlineData?.ShellVersion == null)
                {
                    Log.Error(this, "Could not check if device supports StoreLocation.LocalMachine. "
                        + "Service version or Shell version is null.");
                    return new List<StoreLocation> {StoreLocation.LocalMachine, StoreLocation.CurrentUser};
                }

                VersionCapabilityTester tester = new VersionCapabilityTester(
                    device?.OnlineData?.CurrentServiceVersion, device?.OnlineData?.OnlineData?.ShellVersion);
                if (tester.SupportsOnlyStoreLocationLocalMachine())
                {
                    return new List<StoreLocation> {StoreLocation.LocalMachine};
                }
            }

            return new List<StoreLocation> {StoreLocation.LocalMachine, StoreLocation.CurrentUser};
        }

        public IFileInfo CertificateFile
        {
            get => certificateFile;
            set => SetProperty(ref certificateFile, value, () => CertificateFile);
        }

        /// <summary>
        /// Derived from CertificateFile for display: an empty string when no file is chosen,
        /// otherwise the file's full name. It has no setter, so Browse raises its change by hand.
        /// </summary>
        public string CertificateFileInternal
        {
            get
            {
                if (CertificateFile == null)
                {
                    return string.Empty;
                }
                return CertificateFile.GetFullName();
            }
        }

        public List<string> RemoteCertificateStores
        {
            get => remoteCertificateStores;
            set => SetProperty(ref remoteCertificateStores, value, () => RemoteCertificateStores);
        }

        public string CertificateStore
        {
            get => certificateStore;
            set => SetProperty(ref certificateStore, value, () => CertificateStore);
        }

        public string CertificatePassword
        {
            get => certificatePassword;
            set => SetProperty(ref certificatePassword, value, () => CertificatePassword);
        }

        public List<StoreLocation> StoreLocations
        {
            get => storeLocations;
            set => SetProperty(ref storeLocations, value, () => StoreLocations);
        }

        public StoreLocation StoreLocation
        {
            get => storeLocation;
            // Every assignment starts a background reload of store names for the new location, and
            // the first name (or an empty string) becomes the selected store.
            set
            {
                SetProperty(ref storeLocation, value, () => StoreLocation);
                Task.Run(async () =>
                {
                    try
                    {
                        RemoteCertificateStores = await GetRemoteStores();
                        CertificateStore = RemoteCertificateStores.FirstOrDefault() ?? string.Empty;
                        RaisePropertiesChanged(()=>RemoteCertificateStores, ()=>CertificateStore);
                    }
                    catch (Exception ex)
                    {
                        // A failed reload is logged and NotReceivingData is set to true; the
                        // previous store list stays in place.
                        Log.Error(this, "Could not load certificate stores: " + ex.Message);
                        NotReceivingData = true;
                    }
                });
            }
        }

        public IOpenFileDialogService OpenFileDialogService { get; set; }

        public bool NotReceivingData
        {
            get => notReceivingData;
            set => SetProperty(ref notReceivingData, value, () => NotReceivingData);
        }

        [Command]
        public async Task OnViewLoaded()
        {
            Log.Debug(this, nameof(OnViewLoaded));
            // The order matters: the dialog service is stored for Browse, the supported locations
            // are loaded, and then the store names for the current location (LocalMachine at
            // first).
            OpenFileDialogService = this.GetService<IOpenFileDialogService>();
            StoreLocations = await GetStoreLocationsAsync();
            RemoteCertificateStores = await GetRemoteStores();
            CertificateStore = RemoteCertificateStores.FirstOrDefault() ?? string.Empty;
            RaisePropertiesChanged(
                () => RemoteCertificateStores,
                () => CertificateStore
                );
        }

        [Command]
        public void OnViewUnloaded()
        {
            Log.Debug(this, nameof(OnViewUnloaded));
        }

        /// <summary>
        /// The remote request uses the current StoreLocation property, so a caller must set the
        /// location before calling this.
        /// </summary>
        private async Task<List<string>> GetRemoteStores()
        {
            NotReceivingData = false;
            List<string> remoteStores = await rmDeviceService.GetCertificateStoreNamesAsync(StoreLocation);
            NotReceivingData = true;
            return remoteStores;
        }

        #region Action Handlers

        [Command]
        public void Browse()
        {
            // Each filter is a description and a semicolon-separated pattern list joined by a bar;
            // the last entry allows any file.
            OpenFileDialogService.Filter = "X.509 Certificate (*.cer;*.crt)|*.cer;*.crt|"
                + "Personal Information Exchange (*.pfx;*.p12)|*.pfx;*.p12|"
                + "Certificate Trust List (*.stl)|*.stl|"
                + "Certificate Revocation List (*.crl)|*.crl|"
                + "Microsoft Serialized Certificate Store (*.sst)|*.sst|"
                + "PKCS #7 Certificates (*.spc;*.p7b)|*.spc;*.p7b|"
                + "All Files (*.*)|*.*";
            OpenFileDialogService.FilterIndex = 0;
            OpenFileDialogService.Title = "Select SSL Certificate";
            // If the user cancels, it returns early and the current CertificateFile is kept.
            if (OpenFileDialogService.ShowDialog() == false)
            {
                return;
            }
            // Only the first selected file is used.
            IFileInfo selectedCertificateFile = OpenFileDialogService.Files.First();
            Log.Debug(this, "Selected SSL certificate file: " + selectedCertificateFile.Name);
            CertificateFile = selectedCertificateFile;
            // CertificateFileInternal is derived and has no setter, so its change is raised here
            // together with CertificateFile.
            RaisePropertiesChanged(()=>CertificateFile, ()=>CertificateFileInternal);
        }

        public void CloseWindow()
        {
            // Does nothing when no window service is attached.
            GetService<ICurrentWindowService>()?.Close();
        }
        #endregion
    }
}
