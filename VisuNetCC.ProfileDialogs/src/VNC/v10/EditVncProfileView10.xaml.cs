using System.Windows.Controls;

namespace VisuNetCC.ProfileDialogs.VNC.v10
{
    /// <summary>
    /// Editor of VNC profiles 1.0, 1.1: one editor per setting of EditVncProfileViewModel10.
    /// </summary>
    public partial class EditVncProfileView10 : UserControl
    {
        public EditVncProfileView10()
        {
            InitializeComponent();
        }
    }
}
