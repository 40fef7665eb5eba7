/*
 * Starts the WPF application as a single instance and reports unhandled dispatcher exceptions.
 * OnAppStartup first tries to create a named mutex. If another process already holds that name, it
 * shows a message and shuts down. Otherwise it sets every culture to en-US, builds the IoC
 * container and starts the action background thread. It then registers the assemblies the
 * ViewLocator searches for views, shows the main window resolved from the container, and finally
 * starts device monitoring. Both error dialogs put up a 1×1 transparent window before the message
 * box and close it after the box returns.
 */
using System;
using System.Globalization;
using System.Reflection;
using System.Windows;
using VisuNetCC.Dialogs.App.AppDialogs.GenericApp.v60;
using VisuNetCC.ProfileDialogs.Chrome.v10;
using VisuNetCC.Infrastructure;
using VisuNetCC.Interfaces;
using VisuNetCC.Models;
using VisuNetCC.Dialogs.Shared;
using VisuNetCC.Services;
using DevExpress.Mvvm.UI;
using System.Windows.Markup;
using VisuNetCC.Views.Main;
using System.Threading;
using VisuNetCC.CommunicationServices.Monitoring;

namespace VisuNetCC
{
    /// <summary>
    /// Interaktionslogik für "App.xaml"
    /// </summary>
    public partial class App
    {
        /// <summary>
        /// Static, so the mutex created at startup stays referenced while the process runs and a
        /// second instance finds the name already taken.
        /// </summary>
        static Mutex mutex;

        /// <summary>
        /// Is executed on startup and initializes needed services
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnAppStartup(object sender, StartupEventArgs e)
        {
            bool isFirstInstance;
            // With initiallyOwned true, this process owns the mutex only when it creates it.
            // isFirstInstance is false when the name already exists.
            mutex = new Mutex(true, "VisuNetCC6", out isFirstInstance);

            if (!isFirstInstance) 
            {
                // A second instance only informs the user; the return below keeps the rest of
                // startup from running before shutdown takes effect.
                ShowOnlySingleApplicationInstanceMessage();
                System.Windows.Application.Current.Shutdown();
                return;
            }

            // sets culture
            CultureInfo.DefaultThreadCurrentCulture = new CultureInfo("en-US");
            // The Default properties apply to threads created later; the two Current properties
            // below also switch the already running startup thread.
            CultureInfo.DefaultThreadCurrentUICulture = new CultureInfo("en-US");
            CultureInfo.CurrentCulture = new CultureInfo("en-US");
            CultureInfo.CurrentUICulture = new CultureInfo("en-US");

            // needed to init things
            VisuNetCC.Services.IoCInitializer.InitializeIoC();
            // Must follow InitializeIoC because the service is resolved from the container it sets
            // up.
            IoC.Instance.Get<IActionService>().StartActionBackgroundThread();

            // assemblies in which the views for the view models are looked up
            ViewLocator.Default = new ViewLocator(
                new[]
                {
                    typeof(App).Assembly,
                    typeof(EditItemBaseView).Assembly,
                    // profiles
                    typeof(EditGenericAppView60).Assembly,
                    typeof(EditChromeProfileView10).Assembly
                });

            // WPF does not take formatting from CultureInfo. It uses the Language property, so the
            // default Language for all elements is overridden with the en-US tag set above.
            FrameworkElement.LanguageProperty.OverrideMetadata(
                 typeof(FrameworkElement),
                 new FrameworkPropertyMetadata(XmlLanguage.GetLanguage(CultureInfo.CurrentCulture.IetfLanguageTag)));


            // Run is a content element, not a FrameworkElement, so the previous override does not
            // reach it and it needs its own default.
            FrameworkElement.LanguageProperty.OverrideMetadata(
                typeof(System.Windows.Documents.Run),
                new FrameworkPropertyMetadata(XmlLanguage.GetLanguage(CultureInfo.CurrentCulture.IetfLanguageTag)));

            MainWindow mainWindow = IoC.Instance.Get<MainWindow>();

            // Should be done after IoC.Initialze, because of the IActionService and the Command Queue
            mainWindow.Show();
            (mainWindow.DataContext as MainWindowViewModel).WelcomeScreen(e);

            // Monitoring starts only after the main window is shown and its welcome screen has
            // been requested.
            IoC.Instance.Get<IRmDeviceMonitoringService>().Start();
        }

        /// <summary>
        /// Is called if an error appear. Write a message to the log file.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Application_DispatcherUnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
        {
            // Borderless, transparent, 1×1 at the screen corner and hidden from the taskbar, so it
            // is practically invisible while the message box is open.
            System.Windows.Window w = new System.Windows.Window
            {
                AllowsTransparency = true,
                Background = System.Windows.Media.Brushes.Transparent,
                WindowStyle = System.Windows.WindowStyle.None,
                Top = 0,
                Left = 0,
                Width = 1,
                Height = 1,
                ShowInTaskbar = false
            };
            w.Show();

            string error = e.Exception.ToString();
            // Caps the text shown at 2000 characters. For example, a 5000-character trace shows
            // its first 2000, and a 300-character one is shown whole. The log below receives the
            // full exception.
            int minimum = Math.Min(2000, error.Length);
            Log.Fatal(this, "Dispatcher Unhandled Exception", e.Exception);
            System.Windows.MessageBox.Show(error.Substring(0, minimum), "App.OnDispatcherUnhandledException()",
                System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
            // MessageBox.Show blocks until the user clicks OK, so the helper window closes only
            // after the box is dismissed.
            w.Close();
        }


        private void ShowOnlySingleApplicationInstanceMessage()
        {
            System.Windows.Window w = new System.Windows.Window
            {
                AllowsTransparency = true,
                Background = System.Windows.Media.Brushes.Transparent,
                WindowStyle = System.Windows.WindowStyle.None,
                Top = 0,
                Left = 0,
                Width = 1,
                Height = 1,
                ShowInTaskbar = false
            };
            w.Show();

            // Logged with no exception object because the failure here is the mutex check, not a
            // thrown error.
            Log.Fatal(this, "Only one cc instance can run.", null);
            System.Windows.MessageBox.Show("Only one VisuNet Control Center instance is allowed.", "Single instance",
                System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
            w.Close();
        }
    }
}
