/*
 * Code-behind for a WPF user control; its constructor only loads the markup defined in XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace VisuNetCC.Wizards.General.Pages
{
    public partial class SummaryPageView : UserControl
    {
        public SummaryPageView()
        {
            InitializeComponent();
        }
    }
}
