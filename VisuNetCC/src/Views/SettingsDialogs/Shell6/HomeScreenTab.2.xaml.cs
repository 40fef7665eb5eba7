/*
 * User control with no code beyond loading its XAML via InitializeComponent.
 */
using System.Windows.Controls;

namespace VisuNetCC.Views.SettingsDialogs.Shell6
{
    public partial class HomeScreenTab : UserControl
    {
        public HomeScreenTab()
        {
            InitializeComponent();
        }
    }
}
