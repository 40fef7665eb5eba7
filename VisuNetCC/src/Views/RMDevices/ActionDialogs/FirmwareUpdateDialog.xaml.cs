/*
 * Code-behind for the firmware update dialog view; the constructor only loads the controls
 * declared in XAML.
 */
using System.Windows.Controls;

namespace VisuNetCC.Views.RMDevices.ActionDialogs
{
    /// <summary>
    /// Interaction logic for FirmwareUpdateDialog.xaml
    /// </summary>
    public partial class FirmwareUpdateDialog : UserControl
    {
        public FirmwareUpdateDialog()
        {
            InitializeComponent();
        }
    }
}
