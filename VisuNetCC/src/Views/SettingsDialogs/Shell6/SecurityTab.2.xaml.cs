/*
 * WPF user control; the code-behind only calls InitializeComponent.
 */
using System.Windows.Controls;

namespace VisuNetCC.Views.SettingsDialogs.Shell6
{
    public partial class SecurityTab : UserControl
    {
        public SecurityTab()
        {
            InitializeComponent();
        }
    }
}
