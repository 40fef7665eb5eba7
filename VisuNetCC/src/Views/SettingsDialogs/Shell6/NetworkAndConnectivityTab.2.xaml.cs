/*
 * WPF user control with no logic here beyond InitializeComponent loading its XAML layout.
 */
using System.Windows.Controls;

namespace VisuNetCC.Views.SettingsDialogs.Shell6
{
    public partial class NetworkAndConnectivityTab : UserControl
    {
        public NetworkAndConnectivityTab()
        {
            InitializeComponent();
        }
    }
}
