using System.Windows.Controls;

namespace VisuNetCC.ProfileDialogs.RDP.v52
{
    /// <summary>
    /// Editor of RDP profiles 5.2, 6.0: one editor per setting of EditRdpProfileViewModel52.
    /// </summary>
    public partial class EditRdpProfileView52 : UserControl
    {
        public EditRdpProfileView52()
        {
            InitializeComponent();
        }
    }
}
