/*
 * Code-behind for the VisunetCC settings tab; the constructor only loads the layout defined in
 * XAML.
 */
using System.Windows.Controls;

namespace VisuNetCC.Views.SettingsDialogs.Shell5
{
    /// <summary>
    /// Interaction logic for VisunetCCSettingsTab.xaml
    /// </summary>
    public partial class VisunetCCSettingsTab : UserControl
    {
        public VisunetCCSettingsTab()
        {
            InitializeComponent();
        }
    }
}
