using System.Windows.Controls;

namespace VisuNetCC.ProfileDialogs.VNC.v12
{
    /// <summary>
    /// Editor of VNC profiles 1.2: one editor per setting of EditVncProfileViewModel12.
    /// </summary>
    public partial class EditVncProfileView12 : UserControl
    {
        public EditVncProfileView12()
        {
            InitializeComponent();
        }
    }
}
