/*
 * WPF user control; its constructor only loads the XAML-defined content.
 */
using System.Windows.Controls;

namespace VisuNetCC.Views.SettingsDialogs.Shell6
{
    public partial class GeneralSettingsTab : UserControl
    {
        public GeneralSettingsTab()
        {
            InitializeComponent();
        }
    }
}
