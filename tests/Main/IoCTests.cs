using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using DevExpress.Mvvm;
using Ninject;
using Ninject.Planning.Bindings;
using VisuNetCC.Infrastructure;
using VisuNetCC.Services;
using Xunit;

namespace VisuNetCC.Tests.Main
{
    /// <summary>
    /// The start of the program: every binding that IoCInitializer records resolves, as
    /// App.OnAppStartup resolves them, so a missing or mistyped binding fails here.
    /// </summary>
    public class IoCTests
    {
        /// <summary>
        /// Bound services whose classes are WPF (windows, DevExpress view services) or hold WPF
        /// types: they don't load under Mono. The dialog services are the user's here.
        /// </summary>
        private static readonly string[] Wpf =
        {
            "IDialogService", "IMessageBoxService", "ISaveFileDialogService", "MainWindow", "MainWindowViewModel",
        };

        [Fact]
        public void InitializeIoC_ResolvesEveryBinding()
        {
            var field = typeof(IoC).GetField("<Kernel>k__BackingField", BindingFlags.Instance | BindingFlags.NonPublic);
            var programKernel = IoC.Instance.Kernel;
            var kernel = new RecordingKernel();
            field.SetValue(IoC.Instance, kernel);
            try
            {
                IoCInitializer.ResetIoCInitializer();
                try
                {
                    IoCInitializer.InitializeIoC();
                }
                catch (FileNotFoundException e) when (e.FileName.StartsWith("PresentationFramework"))
                {
                    // Without WPF only the last binding, the main window's, is not made.
                }
                var services = kernel.Bindings.Select(b => b.Service).Distinct().ToList();
                Assert.NotEmpty(services);

                var user = new User();
                kernel.Rebind<IDialogService>().ToConstant(user);
                kernel.Rebind<IMessageBoxService>().ToConstant(user);
                foreach (var service in services.Where(s => !Wpf.Contains(s.Name)))
                {
                    Assert.True(kernel.Get(service) != null, service.FullName);
                }
            }
            finally
            {
                field.SetValue(IoC.Instance, programKernel);
                IoCInitializer.ResetIoCInitializer();
            }
        }

        private class RecordingKernel : StandardKernel
        {
            public List<IBinding> Bindings { get; } = new List<IBinding>();

            public override void AddBinding(IBinding binding)
            {
                Bindings.Add(binding);
                base.AddBinding(binding);
            }
        }

        private class User : IDialogService, IMessageBoxService
        {
            public UICommand ShowDialog(IEnumerable<UICommand> dialogCommands, string title, string documentType, object viewModel, object parameter, object parentViewModel)
                => dialogCommands.Single(c => c.IsCancel);

            public MessageResult Show(string messageBoxText, string caption, MessageButton button, MessageIcon icon, MessageResult defaultResult)
                => MessageResult.Cancel;
        }
    }
}
