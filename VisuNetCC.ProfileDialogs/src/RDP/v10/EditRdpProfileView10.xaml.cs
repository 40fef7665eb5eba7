using System.Windows.Controls;

namespace VisuNetCC.ProfileDialogs.RDP.v10
{
    /// <summary>
    /// Editor of RDP profiles 1.0, 1.1: one editor per setting of EditRdpProfileViewModel10.
    /// </summary>
    public partial class EditRdpProfileView10 : UserControl
    {
        public EditRdpProfileView10()
        {
            InitializeComponent();
        }
    }
}
