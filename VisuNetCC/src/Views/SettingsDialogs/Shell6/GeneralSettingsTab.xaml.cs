using System.Windows.Controls;

namespace VisuNetCC.Views.SettingsDialogs.Shell6;

/// <summary>
/// Interactions logic for GeneralSettingsTab.xaml
/// </summary>
public partial class GeneralSettingsTab : UserControl
{
    /// <summary>
    /// Only loads the XAML; creating the tab runs nothing else.
    /// </summary>
    public GeneralSettingsTab()
    {
        InitializeComponent();

    }
}
