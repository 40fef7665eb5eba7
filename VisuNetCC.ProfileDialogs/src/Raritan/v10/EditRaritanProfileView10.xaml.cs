using System.Windows.Controls;

namespace VisuNetCC.ProfileDialogs.Raritan.v10
{
    /// <summary>
    /// Editor of Raritan KVM profiles 1.0, 1.1: one editor per setting of EditRaritanProfileViewModel10.
    /// </summary>
    public partial class EditRaritanProfileView10 : UserControl
    {
        public EditRaritanProfileView10()
        {
            InitializeComponent();
        }
    }
}
