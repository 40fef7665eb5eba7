/*
 * WPF user control whose constructor only calls InitializeComponent for its markup.
 */
using System.Windows.Controls;

namespace VisuNetCC.Views.SettingsDialogs.Shell6
{
    public partial class KeyboardAndMouseTab : UserControl
    {
        public KeyboardAndMouseTab()
        {
            InitializeComponent();
        }
    }
}
