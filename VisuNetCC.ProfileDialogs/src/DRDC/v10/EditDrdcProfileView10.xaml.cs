using System.Windows.Controls;

namespace VisuNetCC.ProfileDialogs.DRDC.v10
{
    /// <summary>
    /// Editor of DRDC profiles 1.0, 1.1: one editor per setting of EditDrdcProfileViewModel10.
    /// </summary>
    public partial class EditDrdcProfileView10 : UserControl
    {
        public EditDrdcProfileView10()
        {
            InitializeComponent();
        }
    }
}
