/*
 * User control whose behaviour lives entirely in its XAML; the constructor only loads it.
 */
using System.Windows.Controls;

namespace VisuNetCC.Views.SettingsDialogs.Shell6
{
    public partial class LookAndFeelTab : UserControl
    {
        public LookAndFeelTab()
        {
            InitializeComponent();
        }
    }
}
