using System.Windows.Controls;

namespace VisuNetCC.ProfileDialogs.DRDC.v20
{
    /// <summary>
    /// Editor of DRDC profiles 2.0, 5.0, 6.0: one editor per setting of EditDrdcProfileViewModel20.
    /// </summary>
    public partial class EditDrdcProfileView20 : UserControl
    {
        public EditDrdcProfileView20()
        {
            InitializeComponent();
        }
    }
}
