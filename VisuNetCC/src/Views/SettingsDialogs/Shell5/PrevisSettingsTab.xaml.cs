/*
 * Code-behind for the Previs settings tab; the constructor only loads the layout defined in XAML.
 */
using System.Windows.Controls;

namespace VisuNetCC.Views.SettingsDialogs.Shell5
{
    /// <summary>
    /// Interaction logic for PrevisSettingsTab.xaml
    /// </summary>
    public partial class PrevisSettingsTab : UserControl
    {
        public PrevisSettingsTab()
        {
            InitializeComponent();
        }
    }
}
