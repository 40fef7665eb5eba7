/*
 * Code-behind for a settings tab; the constructor only loads its XAML markup.
 */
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
            this.InitializeComponent();
        }
    }
}
