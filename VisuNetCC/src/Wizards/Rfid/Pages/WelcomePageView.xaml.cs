/*
 * Code-behind of the RFID wizard's welcome page; it only loads its XAML.
 */
using System.Windows.Controls;

namespace VisuNetCC.Wizards.Rfid.Pages
{
    public partial class WelcomePageView : UserControl
    {
        public WelcomePageView()
        {
            InitializeComponent();
        }
    }
}
