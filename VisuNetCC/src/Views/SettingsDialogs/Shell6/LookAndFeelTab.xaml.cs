using System.Windows.Controls;

namespace VisuNetCC.Views.SettingsDialogs.Shell6;

/// <summary>
/// Interactions logic for LookAndFeelTab.xaml
/// </summary>
public partial class LookAndFeelTab
{
    /// <summary>
    /// Declares no base type here; the XAML root element makes it a UserControl.
    /// </summary>
    public LookAndFeelTab()
    {
        InitializeComponent();

    }
}
