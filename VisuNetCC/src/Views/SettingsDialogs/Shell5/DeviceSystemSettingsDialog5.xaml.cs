using System.Windows.Controls;

namespace VisuNetCC.Views.SettingsDialogs.Shell5;

/// <summary>
/// Interactions logic for DeviceSystemSettingsDialog5.xaml
/// </summary>
public partial class DeviceSystemSettingsDialog5 : UserControl
{
    /// <summary>
    /// Only loads the XAML; creating the dialog runs nothing else.
    /// </summary>
    public DeviceSystemSettingsDialog5()
    {
        InitializeComponent();

    }
}
