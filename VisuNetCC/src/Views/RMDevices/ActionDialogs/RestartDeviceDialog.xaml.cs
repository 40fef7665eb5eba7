/*
 * Code-behind for the restart dialog view; it only loads its markup.
 */
using System.Windows.Controls;

namespace VisuNetCC.Views.RMDevices.ActionDialogs
{
    public partial class RestartDeviceDialog : UserControl
    {
        public RestartDeviceDialog()
        {
            InitializeComponent();
        }
    }
}
