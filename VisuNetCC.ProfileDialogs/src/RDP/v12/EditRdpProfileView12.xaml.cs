using System.Windows.Controls;

namespace VisuNetCC.ProfileDialogs.RDP.v12
{
    /// <summary>
    /// Editor of RDP profiles 1.2, 1.3, 2.0, 5.0: one editor per setting of EditRdpProfileViewModel12.
    /// </summary>
    public partial class EditRdpProfileView12 : UserControl
    {
        public EditRdpProfileView12()
        {
            InitializeComponent();
        }
    }
}
