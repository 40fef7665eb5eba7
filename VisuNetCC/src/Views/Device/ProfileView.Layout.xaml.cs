/*
 * Keeps the profiles grid's layout in the current user's registry under the
 * LayoutDeviceViewProfiles value. The layout is restored when the grid loads and saved both when
 * the grid unloads and when the dispatcher starts shutting down.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DevExpress.Xpf.Grid;
using VisuNetCC.Extensions;
using VisuNetCC.Infrastructure;

namespace VisuNetCC.Views.Device
{
    using VisuNetCC.Properties;
    using VisuNetCC.Resources;

    /// <summary>
    /// Interaction logic for ProfileView.xaml
    /// </summary>
    public partial class ProfileView : UserControl
    {
        private const string REGISTRY_VALUE_LAYOUT_PROFILES = "LayoutDeviceViewProfiles";

        private void gridProfiles_Unloaded(object sender, RoutedEventArgs e)
        {
            this.gridProfiles.SaveLayoutToRegistry("HKEY_CURRENT_USER\\SOFTWARE\\Dordevel+Quadalio\\VisuNetCC6", REGISTRY_VALUE_LAYOUT_PROFILES);
        }

        /// <summary>
        /// Saved here too because Unloaded is not guaranteed to fire when the application exits.
        /// </summary>
        private void Dispatcher_ShutdownStarted(object sender, EventArgs e)
        {
            this.gridProfiles.SaveLayoutToRegistry("HKEY_CURRENT_USER\\SOFTWARE\\Dordevel+Quadalio\\VisuNetCC6", REGISTRY_VALUE_LAYOUT_PROFILES);
        }

        private void gridProfiles_Loaded(object sender, RoutedEventArgs e)
        {
            this.gridProfiles.RestoreLayoutFromRegistry("HKEY_CURRENT_USER\\SOFTWARE\\Dordevel+Quadalio\\VisuNetCC6", REGISTRY_VALUE_LAYOUT_PROFILES);
        }
    }
}
