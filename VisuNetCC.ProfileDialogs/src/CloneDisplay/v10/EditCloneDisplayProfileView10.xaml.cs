using System.Windows.Controls;

namespace VisuNetCC.ProfileDialogs.CloneDisplay.v10
{
    /// <summary>
    /// Editor of clone display profiles 1.0, 1.1: one editor per setting of EditCloneDisplayProfileViewModel10.
    /// </summary>
    public partial class EditCloneDisplayProfileView10 : UserControl
    {
        public EditCloneDisplayProfileView10()
        {
            InitializeComponent();
        }
    }
}
