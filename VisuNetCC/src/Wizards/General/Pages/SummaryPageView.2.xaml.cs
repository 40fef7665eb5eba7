using System.Windows.Controls;

namespace VisuNetCC.Wizards.General.Pages
{
    /// <summary>
    /// Interaction logic for SummaryPageView.xaml
    /// </summary>
    public partial class SummaryPageView : UserControl
    {
        /// <summary>
        /// Code-behind only initializes the XAML-defined content.
        /// </summary>
        public SummaryPageView()
        {
            InitializeComponent();
        }
    }
}
