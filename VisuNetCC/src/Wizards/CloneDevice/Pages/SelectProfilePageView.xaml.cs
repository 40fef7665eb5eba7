/*
 * Code-behind for the profile selection page; it only loads its XAML.
 */
using System.Windows.Controls;

namespace VisuNetCC.Wizards.CloneDevice.Pages
{
    public partial class SelectProfilePageView : UserControl
    {
        public SelectProfilePageView()
        {
            InitializeComponent();
        }
    }
}
