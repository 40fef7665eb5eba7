using System.Windows.Controls;

namespace VisuNetCC.ProfileDialogs.CloneDisplay.v51
{
    /// <summary>
    /// Editor of clone display profiles 5.1, 6.0: one editor per setting of EditCloneDisplayProfileViewModel51.
    /// </summary>
    public partial class EditCloneDisplayProfileView51 : UserControl
    {
        public EditCloneDisplayProfileView51()
        {
            InitializeComponent();
        }
    }
}
