using System.Windows.Controls;

using VisuNetCC.Db.Models;

namespace VisuNetCC.Dialogs
{
    /// <summary>
    /// Interaction logic for ScanDevicesDialog.xaml
    /// </summary>
    public partial class ScanDevicesDialog : UserControl
    {
        /// <summary>
        /// InitializeComponent loads the XAML; named elements are null before it runs.
        /// </summary>
        public ScanDevicesDialog()
        {
            InitializeComponent();
        }
    }
}
