using System.Windows.Controls;

namespace VisuNetCC.Views.RMDevices
{
    /// <summary>
    /// This is the view controller of deviceview.
    /// </summary>
    public partial class DeviceView : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceView" /> class.
        /// </summary>
        public DeviceView()
        {
            // Loads the XAML content. Named elements exist only after this call.
            InitializeComponent();
        }
    }
}
