/*
 * Loads the page's XAML layout through InitializeComponent and holds no other logic.
 */
using System.Windows.Controls;

namespace VisuNetCC.Wizards.CloneDevice.Pages
{
  public partial class CopiedSourceDeviceSettingsPageView : UserControl
  {
    public CopiedSourceDeviceSettingsPageView()
    {
      InitializeComponent();
    }
  }
}
