using System.Windows.Controls;

namespace VisuNetCC.Views.SettingsDialogs.Shell6;

/// <summary>
/// Interactions logic for VisuNetCCTab.xaml
/// </summary>
public partial class VisuNetCCTab : UserControl
{
    /// <summary>
    /// UseDefaultCertificateCheckbox stays null until InitializeComponent has run.
    /// </summary>
    public VisuNetCCTab()
    {
        InitializeComponent();

    }
}
