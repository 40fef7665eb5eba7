using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Threading.Tasks;
using DevExpress.Mvvm;
using Ninject;
using VisuNetCC.Db;
using VisuNetCC.Db.Interfaces;
using VisuNetCC.Db.Models;
using VisuNetCC.Infrastructure;
using VisuNetCC.Infrastructure.Interfaces;
using VisuNetCC.Interfaces;
using VisuNetCC.ProfileDialogs.Services;
using VisuNetCC.Services;
using VisuNetCC.Wizards;
using VisuNetServiceContracts;

namespace VisuNetCC.Tests.Wizards
{
    /// <summary>
    /// A new project with the program's services bound as IoCInitializer binds them; the user's
    /// answers come from <see cref="User"/>. The wizard pages run as their XAML runs them: created,
    /// given the wizard as parent and the view's services, then loaded.
    /// </summary>
    public sealed class WizardProject : IDisposable
    {
        public readonly string Dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"))).FullName;
        public readonly User User = new User();
        public readonly IKernel Kernel = IoC.Instance.Kernel;

        public WizardProject()
        {
            Tests.Db.ProjectTests.BindProjectServices(Kernel, User);
            Kernel.Rebind<IDeviceItemFactory>().To<VisuNetCC.DataTypes.DeviceItems.DeviceItemFactory>().InSingletonScope();
            Kernel.Rebind<LicenseChecker>().ToSelf().InSingletonScope();
            Kernel.Rebind<ICredentialItemProvider>().To<CredentialItemProvider>().InSingletonScope();
            Kernel.Rebind<ICredentialFileService>().To<CredentialFileService>().InSingletonScope();
            Kernel.Get<IDbProjectService>().CreateProject(new FileInfo(Path.Combine(Dir, "wizards.pfcc6")), true, "secret");
        }

        public void Dispose() => Directory.Delete(Dir, true);

        public IDbProvider Db => Kernel.Get<IDbProvider>();

        /// <summary>Adds a device to the project; online devices report their data as the monitor stores it.</summary>
        public int AddDevice(string name, ConnectionStatus status, string shellVersion = "6.1.0.100", string serviceVersion = "2.6", bool writeFilter = false)
        {
            var device = new DeviceModel
            {
                Name = name,
                HostName = name,
                Status = status,
                OfflineData = new DeviceOfflineModel { LastServiceVersion = serviceVersion, LastShellVersion = shellVersion, OfflineData = new RMShellInformation { ShellVersion = shellVersion } },
            };
            if (status == ConnectionStatus.Online)
            {
                device.OnlineData = new DeviceOnlineModel
                {
                    CurrentServiceVersion = serviceVersion,
                    OnlineData = new DeviceOnlineData { ShellVersion = shellVersion, UnifiedWriteFilterOnlineData = new UnifiedWriteFilterOnlineDataContract { IsEnabledCurrentSession = writeFilter } },
                };
            }
            using (var db = Db.GetDb())
            {
                db.Devices.Add(device);
                db.SaveChanges();
            }
            return device.Id;
        }

        /// <summary>
        /// The wizard as its command creates it, without its page list: the wizards list their pages
        /// by the WPF view types, which Mono can't load. So only the base constructor runs.
        /// </summary>
        public static T Wizard<T>(params int[] selectedDeviceIds) where T : WizardViewModel
        {
            var wizard = (T)FormatterServices.GetUninitializedObject(typeof(T));
            typeof(WizardViewModel).GetConstructor(new[] { typeof(IList<int>) }).Invoke(wizard, new object[] { new List<int>(selectedDeviceIds) });
            return wizard;
        }

        /// <summary>Shows the page in the wizard, as the wizard service does, with the view's dialog services.</summary>
        public async Task<T> Show<T>(WizardViewModel wizard, T page) where T : PageViewModelBase
        {
            ((ISupportParentViewModel)page).ParentViewModel = wizard;
            ((ISupportServices)page).ServiceContainer.RegisterService(null, User);
            await page.OnLoadedBase();
            return page;
        }
    }

    /// <summary>The user at the dialogs: picks the file set in <see cref="File"/> and reads the messages.</summary>
    public class User : IDialogService, IMessageBoxService, IOpenFileDialogService, ISaveFileDialogService
    {
        public List<string> Messages { get; } = new List<string>();

        public string File { get; set; }

        public UICommand ShowDialog(IEnumerable<UICommand> dialogCommands, string title, string documentType, object viewModel, object parameter, object parentViewModel)
            => null;

        public MessageResult Show(string messageBoxText, string caption, MessageButton button, MessageIcon icon, MessageResult defaultResult)
        {
            Messages.Add(messageBoxText);
            return MessageResult.OK;
        }

        // The file dialogs: the user picks File (none: cancels).
        public string Filter { get; set; }
        public int FilterIndex { get; set; }
        public string Title { get; set; }
        public string InitialDirectory { get; set; }
        public string DefaultExt { get; set; }
        public string DefaultFileName { get; set; }
        IFileInfo IOpenFileDialogService.File => Picked;
        IEnumerable<IFileInfo> IOpenFileDialogService.Files => new[] { Picked };
        IFileInfo ISaveFileDialogService.File => Picked;
        public bool ShowDialog(Action<System.ComponentModel.CancelEventArgs> fileOK, string directoryName) => File != null;
        public bool ShowDialog(Action<System.ComponentModel.CancelEventArgs> fileOK, string directoryName, string fileName) => File != null;

        private IFileInfo Picked => new PickedFile(new FileInfo(File));

        private class PickedFile : IFileInfo
        {
            private readonly FileInfo file;
            public PickedFile(FileInfo file) => this.file = file;
            public string Name => file.Name;
            public string DirectoryName => file.DirectoryName;
            public long Length => file.Length;
        }
    }
}
