using System.Windows.Controls;

namespace VisuNetCC.Views.Device
{
    /// <summary>
    /// Interaction logic for DeviceRibbonBarView.xaml
    /// </summary>
    public partial class DeviceRibbonBarView : UserControl
    {
        public DeviceRibbonBarView()
        {
            // Loads the XAML, which attaches the windowed document service behavior.
            InitializeComponent();
        }
    }
}
