/*
 * A WPF user control with no behaviour in code; everything it shows comes from its XAML.
 */
using System.Windows.Controls;

namespace VisuNetCC.Wizards.CloneDevice.Pages
{
    /// <summary>
    /// Interaction logic for CopiedSourceDeviceSettingsPageView.xaml
    /// </summary>
    public partial class CopiedSourceDeviceSettingsPageView : UserControl
    {
        public CopiedSourceDeviceSettingsPageView()
        {
            // Must run first so that elements declared in the markup exist.
            InitializeComponent();
        }
    }
}
