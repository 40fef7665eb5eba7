/*
 * Code-behind that only builds this user control from its XAML markup, adding no logic.
 */
using System.Windows;
using System.Windows.Controls;
using VisuNetCC.Resources;

namespace VisuNetCC.Wizards.Convert.Pages
{
    public partial class ConvertSummaryPageView : UserControl
    {
        public ConvertSummaryPageView()
        {
            InitializeComponent();
        }
    }
}
