/*
 * Code-behind for the main ribbon window. The constructor registers two custom DevExpress themes,
 * hides the other registered themes from the theme selector, and falls back to the dark theme when
 * the saved theme is neither custom one. It then binds the view model and restores a maximized
 * state from the current user's registry. On closing, the view model decides whether to cancel,
 * and the window state and theme name are written back. Other handlers collapse the navigation
 * column, open backstage tabs, and ask for navigation to the root item after a theme change.
 */
using System;
using System.Linq;
using System.Windows;
using System.ComponentModel;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.WindowsUI.Navigation;
using DevExpress.Mvvm.UI;
using Microsoft.Win32;
using DevExpress.Mvvm;
using VisuNetCC.Infrastructure.Messages;
using VisuNetCC.Infrastructure;
using DevExpress.Xpf.Printing;

namespace VisuNetCC.Views.Main
{   
    public partial class MainWindow
    {
        private const string REGISTRY_VALUE_WINDOWSTATE = "WindowState";
        private const string REGISTRY_ROOT_PATH = "HKEY_CURRENT_USER\\SOFTWARE\\ObneRel\\VisuNetCC6";
        /// <summary>
        /// Navigation column width saved when the nav bar collapses and restored when it expands;
        /// it holds the default GridLength until the first collapse.
        /// </summary>
        private GridLength oldWidthNavBar;

        public IDialogService DialogService
        {
            get {  return dialogService; }
        }

        public IDialogService DialogServiceResizable
        {
            get { return dialogServiceResizable; }
        }

        public IApplicationJumpListService ApplicationJumpListService
        {
            get { return applicationJumpListService; }
        }

        public MainWindow(MainWindowViewModel viewModel)
        {
            Theme cc_dark_theme = new Theme("CC_Dark_Theme", "Dark Mode", "MINEMEX Theme", new Uri("pack://application:,,,/VisuNetCC.Controls;component/Themes/Icons/DarkModeIcon32.svg"), new Uri("pack://application:,,,/VisuNetCC.Controls;component/Themes/Icons/DarkModeIcon32.svg"), new Uri("pack://application:,,,/VisuNetCC.Controls;component/Themes/Icons/DarkModeIcon32.svg"))
            {
                AssemblyName = "DevExpress.Xpf.Themes.CC_Dark_Theme.v23.1"
            };

            Theme cc_light_theme = new Theme("CC_Light_Theme", "Light Mode", "MINEMEX Theme", new Uri("pack://application:,,,/VisuNetCC.Controls;component/Themes/Icons/LightModeIcon32.svg"), new Uri("pack://application:,,,/VisuNetCC.Controls;component/Themes/Icons/LightModeIcon32.svg"), new Uri("pack://application:,,,/VisuNetCC.Controls;component/Themes/Icons/LightModeIcon32.svg"))
            {
                AssemblyName = "DevExpress.Xpf.Themes.CC_Light_Theme.v23.1"
            };

            //Hide all standard themes from the theme selector
            foreach(Theme theme in Theme.Themes.ToList())
            {
                theme.ShowInThemeSelector = false;
            }

            // Registered after the hiding loop, so these two stay visible in the selector.
            Theme.RegisterTheme(cc_dark_theme);
            Theme.RegisterTheme(cc_light_theme);

            // Loads the persisted theme name so the check below compares against the user's saved
            // choice.
            ApplicationThemeHelper.UpdateApplicationThemeName();

            //If neither custom theme is selected, set a default Theme
            if (!string.Equals(ApplicationThemeHelper.ApplicationThemeName, cc_dark_theme.Name) && !string.Equals(ApplicationThemeHelper.ApplicationThemeName, cc_light_theme.Name))
            {
                ApplicationThemeHelper.ApplicationThemeName = cc_dark_theme.Name;
                ApplicationThemeHelper.SaveApplicationThemeName();
            }

            DataContext = viewModel;
            InitializeComponent();

            // GetValue returns the supplied default 0 when the value is missing and null when the
            // key itself is missing. Only Maximized is restored: a stored 1 (Minimized) leaves the
            // window in its default state.
            int? value = (int?)Registry.GetValue(REGISTRY_ROOT_PATH, REGISTRY_VALUE_WINDOWSTATE, 0);

            if (value != null)
            {
                switch(value)
                {
                    case (int) WindowState.Maximized:
                        WindowState = WindowState.Maximized;
                        break;

                    default:
                        break;
                }
            }
        }

        public MainWindowViewModel ViewModel
        {
            get
            {
                return DataContext as MainWindowViewModel;
            }
        }

        /// <summary>
        /// A true e means the nav bar expanded. Collapsing stores the current width, sets Auto so
        /// the column shrinks to its content, and hides the splitter so the column cannot be
        /// dragged open while collapsed.
        /// </summary>
        private void navBarControl_IsExpandedChanged(object sender, bool e)
        {
            if (e)
            {
                columnNav.Width = oldWidthNavBar;
                gridColumnSplitter.Visibility = Visibility.Visible;
            }
            else
            {
                oldWidthNavBar = columnNav.Width;
                columnNav.Width = new GridLength(0, GridUnitType.Auto);
                gridColumnSplitter.Visibility = Visibility.Hidden;
            }
        }

        private void DXRibbonWindow_Closing(object sender, CancelEventArgs e)
        {
            // The view model's result decides cancellation, but the state and theme below are
            // saved even when the close is cancelled.
            e.Cancel = ViewModel.OnViewClosing();
            // Stored as the enum's integer value, which the constructor reads back on the next
            // start.
            Registry.SetValue(REGISTRY_ROOT_PATH, REGISTRY_VALUE_WINDOWSTATE, (int)WindowState);
            ApplicationThemeHelper.SaveApplicationThemeName();
        }

        private void barBtnUpdate_ItemClick(object sender, DevExpress.Xpf.Bars.ItemClickEventArgs e)
        {
            // Opens the backstage menu directly on the update tab.
            applicationMenu.IsOpen = true;
            applicationMenu.SelectedTab = backstageUpdate;
        }
        private void barBtnHelp_ItemClick(object sender, DevExpress.Xpf.Bars.ItemClickEventArgs e)
        {
            // Same as the update button, but selects the help tab.
            applicationMenu.IsOpen = true;
            applicationMenu.SelectedTab = backstageHelp;
        }

        private void RibbonGalleryItemThemeSelectorBehavior_Changed(object sender, EventArgs e)
        {
            try
            {
                //Skip the first call when initializing the application.
                if (ViewModel is not null)
                {
                    Log.Debug(this, "Theme changes. Try to navigate to the root item.");
                    IMessenger? messenger = IoC.Instance.Get<IMessenger>();
                    // With no messenger registered the theme change simply skips navigation.
                    if(messenger is null)
                    {
                        return;
                    }
                    messenger.Send(new NavigateToRootItemMessage());
                }
            }
            catch(Exception ex)
            {
                // Failures are logged and swallowed, so a theme switch never throws out of this
                // handler.
                Log.Error(this, "Could not send the navigate to root command after changing the theme.", ex);
            }
        }
    }
}
