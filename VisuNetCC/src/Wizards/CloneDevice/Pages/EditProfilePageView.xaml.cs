/*
 * Loads the page's XAML layout and holds no other logic.
 */
using System.Windows.Controls;

namespace VisuNetCC.Wizards.CloneDevice.Pages
{
  public partial class EditProfilePageView : UserControl
  {
    public EditProfilePageView()
    {
      InitializeComponent();
    }
  }
}
