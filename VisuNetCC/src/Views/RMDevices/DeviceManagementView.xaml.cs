using System.Windows.Controls;

namespace VisuNetCC.Views.RMDevices
{
    /// <summary>
    /// This is the view controller of devicemanagementview.
    /// </summary>
    public partial class DeviceManagementView : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceManagementView" /> class.
        /// </summary>
        public DeviceManagementView()
        {
            // Loads the XAML content. This view has no code-behind logic of its own.
            InitializeComponent();
        }
    }
}
