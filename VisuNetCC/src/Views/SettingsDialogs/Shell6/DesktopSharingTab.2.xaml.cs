/*
 * Code-behind for a WPF user control whose constructor only loads its markup through
 * InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;

namespace VisuNetCC.Views.SettingsDialogs.Shell6
{
    /// <summary>
    /// Interaction logic for DesktopSharingTab.xaml
    /// </summary>
    public partial class DesktopSharingTab : UserControl
    {
        public DesktopSharingTab()
        {
            InitializeComponent();
        }
    }
}
