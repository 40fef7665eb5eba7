/*
 * Hosts the user-management layout declared in XAML; the code-behind only loads that component.
 */
namespace VisuNetCC.Views.UserManagement
{
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for UserManagementView.xaml
    /// </summary>
    public partial class UserManagementView : UserControl
    {
        public UserManagementView()
        {
            this.InitializeComponent();
        }
    }
}
