/*
 * WPF user control whose constructor only loads its XAML content.
 */
using System.Windows;
using System.Windows.Controls;

namespace VisuNetCC.Views.SettingsDialogs.Shell5;

public partial class DesktopSharingSettingsTab : UserControl
{
    public DesktopSharingSettingsTab()
    {
        InitializeComponent();
    }
}
