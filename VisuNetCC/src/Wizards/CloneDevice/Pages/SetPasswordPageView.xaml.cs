/*
 * Code-behind for the password-setting page view; it only loads its XAML layout.
 */
using System.Windows.Controls;

namespace VisuNetCC.Wizards.CloneDevice.Pages
{
    public partial class SetPasswordPageView : UserControl
    {
        public SetPasswordPageView()
        {
            InitializeComponent();
        }
    }
}
