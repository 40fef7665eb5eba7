using System.Windows.Controls;

namespace VisuNetCC.ProfileDialogs.CloneDisplay.v13
{
    /// <summary>
    /// Editor of clone display profiles 1.3, 2.0, 5.0: one editor per setting of EditCloneDisplayProfileViewModel13.
    /// </summary>
    public partial class EditCloneDisplayProfileView13 : UserControl
    {
        public EditCloneDisplayProfileView13()
        {
            InitializeComponent();
        }
    }
}
