using System.Windows.Controls;

namespace VisuNetCC.Views.RMDevices;
/// <summary>
/// Interaction logic for DeviceManagementTileView.xaml
/// </summary>
public partial class DeviceManagementTileView : UserControl
{
    public DeviceManagementTileView()
    {
        // Builds the tile overview from its XAML; run it before accessing child elements.
        InitializeComponent();
    }
}
