using System.Windows;
using System.Windows.Controls;
using VisuNetCC.Resources;
using VisuNetCC.Wizards.General.Model;

namespace VisuNetCC.Wizards.Convert.Pages
{
    public partial class ConvertAddLicensePageView : UserControl
    {
        public ConvertAddLicensePageView()
        {
            // Loads the XAML and assigns LicenseGrid, which stays null before this call.
            InitializeComponent();
        }

        // A free key picked in a row's list becomes the row's key (and so leaves the free lists).
        private void FreeKeyPicked(object sender, SelectionChangedEventArgs e)
        {
            if (e.AddedItems.Count > 0)
                ((LicenseItem)((FrameworkElement)sender).Tag).LicenseKey = (string)e.AddedItems[0];
        }
    }
}
