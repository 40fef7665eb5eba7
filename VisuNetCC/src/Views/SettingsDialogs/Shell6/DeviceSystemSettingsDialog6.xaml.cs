/*
 * WPF user control code-behind whose constructor builds the control from its XAML markup.
 */
using System.Windows.Controls;

namespace VisuNetCC.Views.SettingsDialogs.Shell6
{
    /// <summary>
    /// Interaction logic for DeviceSystemSettingsDialog6.xaml
    /// </summary>
    public partial class DeviceSystemSettingsDialog6 : UserControl
    {
        public DeviceSystemSettingsDialog6()
        {
            // Loads the XAML-defined content; without this call the control shows nothing.
            InitializeComponent();
        }
    }
}
