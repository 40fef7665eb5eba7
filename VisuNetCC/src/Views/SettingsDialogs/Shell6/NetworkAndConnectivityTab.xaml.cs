using System.Windows.Controls;

namespace VisuNetCC.Views.SettingsDialogs.Shell6;

/// <summary>
/// Interactions logic for NetworkAndConnectivityTab.xaml
/// </summary>
public partial class NetworkAndConnectivityTab : UserControl
{
    /// <summary>
    /// Only loads the XAML; the tab keeps no state of its own.
    /// </summary>
    public NetworkAndConnectivityTab()
    {
        InitializeComponent();

    }
}
