/*
 * User control with no code beyond loading its XAML in the constructor.
 */
using System.Windows.Controls;

namespace VisuNetCC.Views.SettingsDialogs.Shell6
{
    public partial class VisuNetCCTab : UserControl
    {
        public VisuNetCCTab()
        {
            InitializeComponent();
        }
    }
}
