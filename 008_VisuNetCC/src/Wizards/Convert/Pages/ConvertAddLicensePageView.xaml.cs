using System.Windows;
using System.Windows.Controls;
using VisuNetCC.Resources;

namespace VisuNetCC.Wizards.Convert.Pages
{
    public partial class ConvertAddLicensePageView : UserControl
    {
        public ConvertAddLicensePageView()
        {
            // Loads the XAML and assigns LicenseGrid, which stays null before this call.
            InitializeComponent();
        }
    }
}
