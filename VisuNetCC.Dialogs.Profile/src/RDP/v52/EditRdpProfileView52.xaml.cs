/*
 * Code-behind for the RDP profile control; its constructor only runs InitializeComponent.
 */
using System.Windows.Controls;

namespace VisuNetCC.Dialogs.Profile.RDP.v52
{
    public partial class EditRdpProfileView52 : UserControl
    {
        public EditRdpProfileView52()
        {
            InitializeComponent();
        }
    }
}
