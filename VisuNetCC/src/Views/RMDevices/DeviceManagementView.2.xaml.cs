using System.Windows.Controls;

namespace VisuNetCC.Views.RMDevices;
/// <summary>
/// Interaction logic for DeviceManagementView.xaml
/// </summary>
public partial class DeviceManagementView : UserControl
{
    public DeviceManagementView()
    {
        // Also attaches scanDevicesDialogService, the behavior the scan dialog opens through.
        InitializeComponent();
    }
}
