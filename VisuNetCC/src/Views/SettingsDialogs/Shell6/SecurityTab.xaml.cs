using System.Windows.Controls;

namespace VisuNetCC.Views.SettingsDialogs.Shell6;

/// <summary>
/// Interactions logic for SecurityTab.xaml
/// </summary>
public partial class SecurityTab : UserControl
{
    /// <summary>
    /// Only loads the XAML; the tab keeps no state of its own.
    /// </summary>
    public SecurityTab()
    {
        InitializeComponent();

    }
}
