using System.Windows.Controls;

namespace VisuNetCC.ProfileDialogs.Internet_Explorer.v10
{
    /// <summary>
    /// Editor of Internet Explorer profiles 1.0, 1.1: one editor per setting of EditIeProfileViewModel10.
    /// </summary>
    public partial class EditIeProfileView10 : UserControl
    {
        public EditIeProfileView10()
        {
            InitializeComponent();
        }
    }
}
