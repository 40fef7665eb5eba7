using System.Windows.Controls;

namespace VisuNetCC.ProfileDialogs.InternetExplorer.v12
{
    /// <summary>
    /// Editor of Internet Explorer profiles 1.2, 1.3: one editor per setting of EditIeProfileViewModel12.
    /// </summary>
    public partial class EditIeProfileView12 : UserControl
    {
        public EditIeProfileView12()
        {
            InitializeComponent();
        }
    }
}
