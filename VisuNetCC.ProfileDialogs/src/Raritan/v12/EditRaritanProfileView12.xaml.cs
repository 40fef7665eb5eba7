using System.Windows.Controls;

namespace VisuNetCC.ProfileDialogs.Raritan.v12
{
    /// <summary>
    /// Editor of Raritan KVM profiles 1.2, 1.3, 2.0, 5.0, 5.1, 6.0: one editor per setting of EditRaritanProfileViewModel12.
    /// </summary>
    public partial class EditRaritanProfileView12 : UserControl
    {
        public EditRaritanProfileView12()
        {
            InitializeComponent();
        }
    }
}
