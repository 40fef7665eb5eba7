/*
 * Registers the application's services, commands, dialogs, view models and main window in the
 * shared Ninject kernel held by IoC.Instance. InitializeIoC adds every binding and ends with
 * BindMainWindow, guarded by a static flag so a repeat call does nothing until ResetIoCInitializer
 * clears it. Binding only records how to build a type, so nothing is constructed here; objects are
 * created on first resolve. Most bindings are singletons, which gives one shared instance per
 * binding for the kernel's lifetime; the rest create a new object on every resolve.
 */
using System;
using DevExpress.Mvvm;
using DevExpress.Mvvm.UI;
using DevExpress.Xpf.Core;
using Ninject;
using VisuNetCC.AppStore.Services;
using VisuNetCC.CommunicationServices;
using VisuNetCC.CommunicationServices.Interfaces;
using VisuNetCC.CommunicationServices.Monitoring;
using VisuNetCC.Commands;
using VisuNetCC.Commands.DeviceGroup;
using VisuNetCC.Commands.RMDevice;
using VisuNetCC.Converter;
using VisuNetCC.DataTypes.DeviceItems;
using VisuNetCC.DataTypes.LicenseItems;
using VisuNetCC.Db;
using VisuNetCC.Db.Interfaces;
using VisuNetCC.Dialogs.ErrorDialogs;
using VisuNetCC.Helper;
using VisuNetCC.Infrastructure;
using VisuNetCC.Infrastructure.Interfaces;
using VisuNetCC.Infrastructure.Services;
using VisuNetCC.Interfaces;
using VisuNetCC.Models.AppVersioning;
using VisuNetCC.Models.Interfaces;
using VisuNetCC.Models.ProfileVersioning;
using VisuNetCC.Models.ProjectExport;
using VisuNetCC.Models.ServiceVersioning;
using VisuNetCC.PersistenceVersioning;
using VisuNetCC.ProfileDialogs.Services;
using VisuNetCC.Services;
using VisuNetCC.Views.Device;
using VisuNetCC.Views.Main;
using VisuNetCC4.Shared.Interfaces;
using VisuNetCC4.Shared.Services;
using FirmwareUpdateService = VisuNetCC.CommunicationServices.FirmwareUpdateService;

namespace VisuNetCC.Services
{
    public class IoCInitializer
    {
        /// <summary>
        /// Process-wide guard, set by InitializeIoC and cleared only by ResetIoCInitializer.
        /// </summary>
        private static bool alreadyInitialized;

        public static void InitializeIoC()
        {
            if (alreadyInitialized)
            {
                return;
            }

            // The flag is set before any binding is added, so an exception thrown part-way still
            // leaves it true and a later call returns without binding again.
            alreadyInitialized = true;

            // All bindings go to this one kernel, so any code resolving from IoC.Instance sees
            // them.
            var kernel = IoC.Instance.Kernel;

            // No scope is given, but the lambda returns Messenger.Default each time, so every
            // consumer receives the same messenger instance.
            kernel.Bind<IMessenger>().ToMethod(m => Messenger.Default);
            // No scope means transient: each resolve creates a new dialog, message box or save
            // dialog service. The WPF classes are built in lambdas (and the main window is bound in
            // BindMainWindow), so this method names no WPF type and runs where WPF is missing.
            kernel.Bind<IDialogService>().To<DialogService>();
            kernel.Bind<IMessageBoxService>().ToMethod<IMessageBoxService>(c => new DXMessageBoxService());
            // Singleton scope builds one Dispatcher on first resolve and returns it to every later
            // request for IDispatcher.
            kernel.Bind<IDispatcher>().To<Dispatcher>().InSingletonScope();
            kernel.Bind<ILogService>().To<LogService>().InSingletonScope();

            kernel.Bind<ISaveFileDialogService>().ToMethod<ISaveFileDialogService>(c => new SaveFileDialogService());

            // ToSelf without a scope, so each resolve of ServiceVersionConverter builds a new
            // converter, while ProfileConverterService below is shared.
            kernel.Bind<ServiceVersionConverter>().ToSelf();
            kernel.Bind<ProfileConverterService>().ToSelf().InSingletonScope();
            kernel.Bind<IPersistenceVersionConverter>().To<PersistenceVersionConverter>();

            kernel.Bind<IRmDeviceMonitoringService>().To<DispatchingRmDeviceAsyncMonitoringService>().InSingletonScope();

            kernel.Bind<RmDeviceServiceLocator>().ToSelf().InSingletonScope();
            kernel.Bind<IRmDeviceMonitoringServiceSettingProvider>().To<VisuNetCcSettingsServiceRmDeviceMonitoringServiceSettingProvider>().InSingletonScope();
            kernel.Bind<IEnterRmPasswordPrompter>().To<EnterRmPasswordPrompter>().InSingletonScope();

            // Transient, unlike the privilege and last-project services after it, so each consumer
            // gets its own SingleSignOnService.
            kernel.Bind<ISingleSignOnService>().To<SingleSignOnService>();
            kernel.Bind<IPrivilegeService>().To<PrivilegeService>().InSingletonScope();
            // Ninject keeps a singleton per binding, so the interface binding here and the
            // concrete binding below hold two separate LastProjectService instances: resolving
            // ILastProjectService and resolving LastProjectService give different objects.
            kernel.Bind<ILastProjectService>().To<LastProjectService>().InSingletonScope();
            kernel.Bind<LastProjectService>().ToSelf().InSingletonScope();

            // Each command is a singleton, so every view or view model resolving the same command
            // type shares one instance and any state it keeps lasts as long as the kernel.
            kernel.Bind<ConvertWizardCommand>().ToSelf().InSingletonScope();
            kernel.Bind<DownloadWizardCommand>().ToSelf().InSingletonScope();
            kernel.Bind<UploadWizardCommand>().ToSelf().InSingletonScope();
            kernel.Bind<ShutdownWizardCommand>().ToSelf().InSingletonScope();
            kernel.Bind<RestartWizardCommand>().ToSelf().InSingletonScope();
            kernel.Bind<DeleteDevicesCommand>().ToSelf().InSingletonScope();
            kernel.Bind<BroadcastMessageCommand>().ToSelf().InSingletonScope();
            kernel.Bind<CleanupWizardCommand>().ToSelf().InSingletonScope();
            kernel.Bind<RfidConfigurationCommand>().ToSelf().InSingletonScope();
            kernel.Bind<CredentialWizardCommand>().ToSelf().InSingletonScope();
            kernel.Bind<FirmwareUpdateWizardCommand>().ToSelf().InSingletonScope();
            kernel.Bind<CloneDeviceWizardCommand>().ToSelf().InSingletonScope();
            kernel.Bind<ThemeWizardCommand>().ToSelf().InSingletonScope();
            kernel.Bind<OpenProjectCommand>().ToSelf().InSingletonScope();
            kernel.Bind<CreateProjectCommand>().ToSelf().InSingletonScope();
            kernel.Bind<SaveProjectCommand>().ToSelf().InSingletonScope();
            kernel.Bind<ExportDataCommand>().ToSelf().InSingletonScope();
            kernel.Bind<SaveAsProjectCommand>().ToSelf().InSingletonScope();
            kernel.Bind<ChangeProjectPasswordCommand>().ToSelf().InSingletonScope();
            kernel.Bind<WelcomeCommand>().ToSelf().InSingletonScope();
            kernel.Bind<ChangeOwnPasswordCommand>().ToSelf().InSingletonScope();
            
            kernel.Bind<ICheckAndAllowCertificateCommand>().To<CheckAndAllowCertificateCommand>().InSingletonScope();

            kernel.Bind<DownloadSettingsCommand>().ToSelf().InSingletonScope();
            kernel.Bind<UploadSettingsCommand>().ToSelf().InSingletonScope();
            kernel.Bind<ImportSslCertificateCommand>().ToSelf().InSingletonScope();
            kernel.Bind<ShutdownDeviceCommand>().ToSelf().InSingletonScope();
            kernel.Bind<RestartDeviceCommand>().ToSelf().InSingletonScope();
            kernel.Bind<SessionShadowingCommand>().ToSelf().InSingletonScope();
            kernel.Bind<RenameRmCommand>().ToSelf().InSingletonScope();
            kernel.Bind<AutoLogonCommand>().ToSelf().InSingletonScope();
            kernel.Bind<ChangeWindowsPasswordCommand>().ToSelf().InSingletonScope();
            kernel.Bind<AddDevicesManuallyCommand>().ToSelf().InSingletonScope();
            kernel.Bind<ScanDevicesCommand>().ToSelf().InSingletonScope();
            kernel.Bind<EditDeviceDynamicGroupCommand>().ToSelf().InSingletonScope();
            kernel.Bind<AddProfileCommand>().ToSelf().InSingletonScope();
            kernel.Bind<PasteProfileCommand>().ToSelf().InSingletonScope();
            kernel.Bind<CopyProfileCommand>().ToSelf().InSingletonScope();
            kernel.Bind<StartProfileCommand>().ToSelf().InSingletonScope();
            kernel.Bind<StopProfileCommand>().ToSelf().InSingletonScope();
            kernel.Bind<EditProfileCommand>().ToSelf().InSingletonScope();
            kernel.Bind<DeleteProfileCommand>().ToSelf().InSingletonScope();
            kernel.Bind<OpenEditAutoConnectDialogCommand>().ToSelf().InSingletonScope();
            kernel.Bind<LicenseManagerCommand>().ToSelf().InSingletonScope();

            kernel.Bind<WallpaperLogoService>().ToSelf().InSingletonScope();
            kernel.Bind<IRfidService>().To<RfidService>().InSingletonScope();

            kernel.Bind<AddDeviceGroupCommand>().ToSelf().InSingletonScope();
            kernel.Bind<DeleteDeviceGroupCommand>().ToSelf().InSingletonScope();
            kernel.Bind<AddLicenseCommand>().ToSelf().InSingletonScope();
            kernel.Bind<AddMultipleLicensesCommand>().ToSelf().InSingletonScope();
            kernel.Bind<AddDeviceDynamicGroupCommand>().ToSelf().InSingletonScope();
            kernel.Bind<DeleteDeviceDynamicGroupCommand>().ToSelf().InSingletonScope();

            // The binding yields a factory rather than a view model: each call builds a new
            // DeviceViewModel for the given id and resolves its dependencies only then. For
            // example, calling the factory with 5 twice gives two view models for device 5 sharing
            // the singleton privilege service, locator, database provider and dispatcher, but each
            // with its own transient IDialogService. IDbProvider is bound further down; that works
            // because nothing is resolved until the factory is called.
            kernel.Bind<Func<int, DeviceViewModel>>().ToMethod(c =>
                deviceId => DeviceViewModel.Create(
                        deviceId,
                        c.Kernel.Get<IMessenger>(),
                        c.Kernel.Get<IDialogService>(),
                        c.Kernel.Get<IPrivilegeService>(),
                        c.Kernel.Get<RmDeviceServiceLocator>(),
                        c.Kernel.Get<IDbProvider>(),
                        c.Kernel.Get<IDispatcher>()
                    ));
                

            // The lambda runs once, on the first resolve, and its result is kept as a singleton;
            // the commands it pulls from the kernel are the same singleton instances any other
            // resolver receives.
            kernel.Bind<MainWindowViewModel>().ToMethod(c => MainWindowViewModel.Create(c.Kernel.Get<IMessenger>(),
                c.Kernel.Get<IPrivilegeService>(),
                c.Kernel.Get<OpenProjectCommand>(),
                c.Kernel.Get<CreateProjectCommand>(),
                c.Kernel.Get<SaveProjectCommand>(),
                c.Kernel.Get<SaveAsProjectCommand>(),
                c.Kernel.Get<ChangeProjectPasswordCommand>(),
                c.Kernel.Get<ChangeUserCommand>(),
                c.Kernel.Get<IDbProjectService>())).InSingletonScope();

            kernel.Bind<IAppStoreService>().To<AppStoreService>().InSingletonScope();
            // FirmwareUpdateService names the CommunicationServices type through the using alias
            // at the top of the file.
            kernel.Bind<FirmwareUpdateService>().ToSelf().InSingletonScope();
            kernel.Bind<ISecureTunnelClientService>().To<SecureTunnelClientService>().InSingletonScope();
            kernel.Bind<IUploadService>().To<UploadService>().InSingletonScope();
            kernel.Bind<IDownloadService>().To<DownloadService>().InSingletonScope();
            kernel.Bind<LicenseChecker>().ToSelf().InSingletonScope();
            kernel.Bind<ILicenseService>().To<LicenseService>().InSingletonScope();
            kernel.Bind<ILicenseFileService>().To<LicenseFileService>().InSingletonScope();
            kernel.Bind<ILicenseManagerItemFactory>().To<LicenseManagerItemFactory>().InSingletonScope();
            kernel.Bind<ApplyImageWizardCommand>().ToSelf().InSingletonScope();
            kernel.Bind<CaptureImageWizardCommand>().ToSelf().InSingletonScope();
            // Converter held as a singleton, so every binding or view that resolves it shares one
            // instance.
            kernel.Bind<NetworkAdapterConverter>().ToSelf().InSingletonScope();

            kernel.Bind<INetworkShareService>().To<NetworkShareService>().InSingletonScope();
            kernel.Bind<IActionService>().To<ActionService>().InSingletonScope();

            // Reset-state and password-encryption services are singletons, so all resolvers share
            // the same instances.
            kernel.Bind<IFactoryResetStateService>().To<FactoryResetStateService>().InSingletonScope();
            kernel.Bind<IPasswordEncryptionService>().To<PasswordEncryptionService>().InSingletonScope();

            kernel.Bind<FirmwareUpdateInfoServiceCC>().ToSelf().InSingletonScope();
            kernel.Bind<ICredentialExtractionService>().To<CredentialExtractionService>().InSingletonScope();
            kernel.Bind<ICredentialItemProvider>().To<CredentialItemProvider>().InSingletonScope();
            kernel.Bind<CredentialWizardChangePasswordCommand>().ToSelf().InSingletonScope();
            kernel.Bind<CredentialWizardChangeOldAndNewPasswordCommand>().ToSelf().InSingletonScope();
            kernel.Bind<ICredentialFileService>().To<CredentialFileService>().InSingletonScope();
            kernel.Bind<CredentialWizardImportCommand>().ToSelf().InSingletonScope();
            // The database provider, initializer and project service are singletons, so the main
            // window view model and every device view model built by the factory above share one
            // IDbProvider and one IDbProjectService.
            kernel.Bind<IDbProvider>().To<DbProvider>().InSingletonScope();
            kernel.Bind<IDbInitializer>().To<DbInitializer>().InSingletonScope();
            kernel.Bind<IDbProjectService>().To<DbProjectService>().InSingletonScope();
            // These error dialogs are singletons, so each request for a given dialog type returns
            // the same dialog object.
            kernel.Bind<IncompatibleServiceVersionDialog>().ToSelf().InSingletonScope();
            kernel.Bind<InvalidLicenseDialog>().ToSelf().InSingletonScope();
            kernel.Bind<DeviceProtectedDialog>().ToSelf().InSingletonScope();
            kernel.Bind<DuplicatedLicenseKeyDialog>().ToSelf().InSingletonScope();
            kernel.Bind<DownloadedRmShellInfoIsIncompatibleDialog>().ToSelf().InSingletonScope();
            // Device item, save-data, export-model and app template factories and helpers are all
            // singletons shared by their resolvers.
            kernel.Bind<IDeviceItemFactory>().To<DeviceItemFactory>().InSingletonScope();
            kernel.Bind<IUserManagementSaveDataHelper>().To<UserManagementSaveDataHelper>().InSingletonScope();
            kernel.Bind<IExportModelFactory>().To<ExportModelFactory>().InSingletonScope();
            kernel.Bind<IAppTemplateProvider>().To<AppTemplateProvider>().InSingletonScope();

            // Runs after all other bindings; order does not affect resolution, since the window is
            // only built when first requested.
            BindMainWindow(kernel);
        }

        /// <summary>
        /// One MainWindow per kernel, created on first resolve.
        /// </summary>
        private static void BindMainWindow(IKernel kernel) => kernel.Bind<MainWindow>().ToSelf().InSingletonScope();

        /// <summary>
        /// Clears only the flag; bindings already added stay in the kernel, so a following
        /// InitializeIoC call adds every binding again to that same kernel.
        /// </summary>
        public static void ResetIoCInitializer() => alreadyInitialized = false;
    }
}
