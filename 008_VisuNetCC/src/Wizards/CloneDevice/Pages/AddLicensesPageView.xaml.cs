using System.Windows.Controls;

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
  }
}
