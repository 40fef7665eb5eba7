/*
 * Code-behind for a WPF user control whose constructor only builds its XAML-defined content
 * through InitializeComponent.
 */
using System.Windows.Controls;

namespace VisuNetCC.Dialogs
{
    /// <summary>
    /// Interaction logic for AddDevicesManuallyDialog.xaml
    /// </summary>
    public partial class AddDevicesManuallyDialog : UserControl
    {
        public AddDevicesManuallyDialog()
        {
            this.InitializeComponent();
        }
    }
}
