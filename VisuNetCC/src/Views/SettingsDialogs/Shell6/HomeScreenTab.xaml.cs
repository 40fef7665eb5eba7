using System.Windows.Controls;

namespace VisuNetCC.Views.SettingsDialogs.Shell6;

/// <summary>
/// Interactions logic for HomeScreenTab.xaml
/// </summary>
public partial class HomeScreenTab : UserControl
{
    /// <summary>
    /// Only loads the XAML; the tab keeps no state of its own.
    /// </summary>
    public HomeScreenTab()
    {
        InitializeComponent();

    }
}
