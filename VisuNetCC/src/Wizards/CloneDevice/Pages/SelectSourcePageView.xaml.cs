/*
 * Code-behind for the source selection page; it only loads its XAML.
 */
using System.Windows.Controls;

namespace VisuNetCC.Wizards.CloneDevice.Pages
{
    public partial class SelectSourcePageView : UserControl
    {
        public SelectSourcePageView()
        {
            InitializeComponent();
        }
    }
}
