using System.Windows;
using System.Windows.Controls;
using VisuNetCC.Wizards.General.Model;

namespace VisuNetCC.Wizards.CloneDevice.Pages
{
  public partial class AddLicensesPageView : UserControl
  {
    /// <summary>
    /// Code-behind only loads the XAML that declares the licence grid.
    /// </summary>
    public AddLicensesPageView()
    {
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
