/*
 * User control with no logic beyond loading its XAML via InitializeComponent.
 */
using System.Windows.Controls;

namespace VisuNetCC.Views.SettingsDialogs.Shell5;

public partial class DeviceSystemSettingsDialog5 : UserControl
{
    public DeviceSystemSettingsDialog5()
    {
        InitializeComponent();
    }
}
