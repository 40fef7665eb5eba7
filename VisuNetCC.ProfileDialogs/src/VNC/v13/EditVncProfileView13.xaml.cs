using System.Windows.Controls;

namespace VisuNetCC.ProfileDialogs.VNC.v13
{
    /// <summary>
    /// Editor of VNC profiles 1.3, 2.0, 5.0, 5.1, 6.0: one editor per setting of EditVncProfileViewModel13.
    /// </summary>
    public partial class EditVncProfileView13 : UserControl
    {
        public EditVncProfileView13()
        {
            InitializeComponent();
        }
    }
}
