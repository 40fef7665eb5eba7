using System.Windows.Controls;

namespace VisuNetCC.Views.UserManagement
{
    /// <summary>
    /// Interaction logic for GroupsView.xaml
    /// </summary>
    public partial class GroupsView : UserControl
    {
        /// <summary>
        /// The control holds no logic beyond loading its XAML.
        /// </summary>
        public GroupsView()
        {
            InitializeComponent();
        }
    }
}
