using System.Windows.Controls;

namespace VisuNetCC.ProfileDialogs.Chrome.v10
{
    /// <summary>
    /// Editor of Chrome profiles 1.0, 1.1: one editor per setting of EditChromeProfileViewModel10.
    /// </summary>
    public partial class EditChromeProfileView10 : UserControl
    {
        public EditChromeProfileView10()
        {
            InitializeComponent();
        }
    }
}
