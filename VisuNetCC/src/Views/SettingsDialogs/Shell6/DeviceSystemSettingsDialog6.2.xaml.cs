/*
 * WPF user control whose constructor only loads the layout declared in its XAML.
 */
namespace VisuNetCC.Views.SettingsDialogs.Shell6
{
    public partial class DeviceSystemSettingsDialog6 : System.Windows.Controls.UserControl
    {
        public DeviceSystemSettingsDialog6()
        {
            // Named XAML elements are unset until this call runs.
            InitializeComponent();
        }
    }
}
