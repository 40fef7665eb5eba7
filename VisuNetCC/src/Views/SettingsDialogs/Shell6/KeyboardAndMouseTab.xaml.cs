using System.Windows.Controls;

namespace VisuNetCC.Views.SettingsDialogs.Shell6;

/// <summary>
/// Interactions logic for KeyboardAndMouseTab.xaml
/// </summary>
public partial class KeyboardAndMouseTab : UserControl
{
    /// <summary>
    /// Only loads the XAML; creating the tab runs nothing else.
    /// </summary>
    public KeyboardAndMouseTab()
    {
        InitializeComponent();

    }
}
