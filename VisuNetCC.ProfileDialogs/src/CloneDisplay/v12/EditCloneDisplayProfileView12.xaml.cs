using System.Windows.Controls;

namespace VisuNetCC.ProfileDialogs.CloneDisplay.v12
{
    /// <summary>
    /// Editor of clone display profiles 1.2: one editor per setting of EditCloneDisplayProfileViewModel12.
    /// </summary>
    public partial class EditCloneDisplayProfileView12 : UserControl
    {
        public EditCloneDisplayProfileView12()
        {
            InitializeComponent();
        }
    }
}
