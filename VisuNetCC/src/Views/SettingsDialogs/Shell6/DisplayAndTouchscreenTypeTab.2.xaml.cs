/*
 * User control whose code-behind does nothing but call InitializeComponent to load its markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace VisuNetCC.Views.SettingsDialogs.Shell6
{
    public partial class DisplayAndTouchscreenTypeTab : UserControl
    {

        public DisplayAndTouchscreenTypeTab()
        {
            InitializeComponent();
        }
    }
}
