using System.Windows.Controls;

namespace VisuNetCC.Views.RMDevices;
/// <summary>
/// Interaction logic for DeviceView.xaml
/// </summary>
public partial class DeviceView : UserControl
{
    public DeviceView()
    {
        // Creates btnDisableWriteFilter and the other named fields, which are null before this
        // call.
        InitializeComponent();
    }
}
