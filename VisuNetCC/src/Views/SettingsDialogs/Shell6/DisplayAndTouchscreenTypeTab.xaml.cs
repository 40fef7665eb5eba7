using System.Windows.Controls;

namespace VisuNetCC.Views.SettingsDialogs.Shell6;

/// <summary>
/// Interactions logic for DisplayAndTouchscreenTypeTab.xaml
/// </summary>
public partial class DisplayAndTouchscreenTypeTab : UserControl
{
    /// <summary>
    /// TextPin and PasswordPin stay null until InitializeComponent has run.
    /// </summary>
    public DisplayAndTouchscreenTypeTab()
    {
        InitializeComponent();

    }
}
