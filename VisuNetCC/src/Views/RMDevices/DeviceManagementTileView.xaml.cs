using System.Windows.Controls;

namespace VisuNetCC.Views.RMDevices
{
    /// <summary>
    /// This is the view controller of devicemanagementtileview.
    /// </summary>
    public partial class DeviceManagementTileView : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceManagementTileView" /> class.
        /// </summary>
        public DeviceManagementTileView()
        {
            // Builds the tiles from XAML. This view does not save or restore any layout.
            InitializeComponent();
        }
    }
}
