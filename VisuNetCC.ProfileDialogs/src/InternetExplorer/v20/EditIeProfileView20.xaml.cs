using System.Windows.Controls;

namespace VisuNetCC.ProfileDialogs.InternetExplorer.v20
{
    /// <summary>
    /// Editor of Internet Explorer profiles 2.0, 5.0, 6.0: one editor per setting of EditIeProfileViewModel20.
    /// </summary>
    public partial class EditIeProfileView20 : UserControl
    {
        public EditIeProfileView20()
        {
            InitializeComponent();
        }
    }
}
