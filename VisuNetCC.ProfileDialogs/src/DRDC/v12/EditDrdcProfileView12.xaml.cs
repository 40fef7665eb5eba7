using System.Windows.Controls;

namespace VisuNetCC.ProfileDialogs.DRDC.v12
{
    /// <summary>
    /// Editor of DRDC profiles 1.2, 1.3: one editor per setting of EditDrdcProfileViewModel12.
    /// </summary>
    public partial class EditDrdcProfileView12 : UserControl
    {
        public EditDrdcProfileView12()
        {
            InitializeComponent();
        }
    }
}
