using System.Windows.Controls;

namespace VisuNetCC.Views.SettingsDialogs.Shell5
{
  /// <summary>
  /// Interaction logic for GeneralSettingsTab.xaml
  /// </summary>
  public partial class GeneralSettingsTab : UserControl
  {
    public GeneralSettingsTab()
    {
      // Loads the markup. It must run before the control is used.
      InitializeComponent();
    }
  }
}
