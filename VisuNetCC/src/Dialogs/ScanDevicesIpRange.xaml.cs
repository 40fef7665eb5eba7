using System.Windows.Controls;

namespace VisuNetCC.Dialogs
{
    /// <summary>
    /// Interaction logic for ScanDevicesIpRange.xaml
    /// </summary>
    public partial class ScanDevicesIpRange : UserControl
    {
        /// <summary>
        /// InitializeComponent loads the XAML; named elements are null before it runs.
        /// </summary>
        public ScanDevicesIpRange()
        {
            InitializeComponent();
        }
    }
}
