using System.Windows.Controls;

namespace VisuNetCC.ProfileDialogs.Chrome.v12
{
    /// <summary>
    /// Editor of Chrome profiles 1.2, 1.3, 2.0, 5.0, 6.0: one editor per setting of EditChromeProfileViewModel12.
    /// </summary>
    public partial class EditChromeProfileView12 : UserControl
    {
        public EditChromeProfileView12()
        {
            InitializeComponent();
        }
    }
}
