using System.Windows.Controls;

namespace VisuNetCC.Views.SettingsDialogs.Shell6;

/// <summary>
/// Interactions logic for ProxyTab.xaml
/// </summary>
public partial class ProxyTab : UserControl
{
    /// <summary>
    /// Only loads the XAML; creating the tab runs nothing else.
    /// </summary>
    public ProxyTab()
    {
        InitializeComponent();

    }
}
