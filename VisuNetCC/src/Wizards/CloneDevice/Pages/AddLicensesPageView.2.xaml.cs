/*
 * A WPF user control whose only code loads its XAML layout.
 */
using System.Windows.Controls;

namespace VisuNetCC.Wizards.CloneDevice.Pages
{
    /// <summary>
    /// Interaction logic for AddLicensesPageView.xaml
    /// </summary>
    public partial class AddLicensesPageView : UserControl
    {
        public AddLicensesPageView()
        {
            // Builds the elements declared in the XAML markup for this instance.
            InitializeComponent();
        }
    }
}
