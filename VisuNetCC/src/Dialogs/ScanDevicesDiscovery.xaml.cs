using System.Windows.Controls;

namespace VisuNetCC.Dialogs
{
    /// <summary>
    /// Interaction logic for ScanDevicesDiscovery.xaml
    /// </summary>
    public partial class ScanDevicesDiscovery : UserControl
    {
        /// <summary>
        /// InitializeComponent loads the XAML; named elements are null before it runs.
        /// </summary>
        public ScanDevicesDiscovery()
        {
            InitializeComponent();
        }
    }
}
