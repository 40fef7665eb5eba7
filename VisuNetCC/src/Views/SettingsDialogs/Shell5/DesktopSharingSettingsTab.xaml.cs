using System.Windows.Controls;

namespace VisuNetCC.Views.SettingsDialogs.Shell5;

/// <summary>
/// Interactions logic for DesktopSharingSettingsTab.xaml
/// </summary>
public partial class DesktopSharingSettingsTab : UserControl
{
    /// <summary>
    /// Both named check editors stay null until InitializeComponent has run.
    /// </summary>
    public DesktopSharingSettingsTab()
    {
        InitializeComponent();

    }
}
