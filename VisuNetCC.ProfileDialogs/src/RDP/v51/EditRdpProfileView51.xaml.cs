using System.Windows.Controls;

namespace VisuNetCC.ProfileDialogs.RDP.v51
{
    /// <summary>
    /// Editor of RDP profiles 5.1: one editor per setting of EditRdpProfileViewModel51.
    /// </summary>
    public partial class EditRdpProfileView51 : UserControl
    {
        public EditRdpProfileView51()
        {
            InitializeComponent();
        }
    }
}
