/*
 * Code-behind for the change-password page selection view; it only loads the XAML layout through
 * InitializeComponent.
 */
using System.Windows.Controls;

namespace VisuNetCC.Wizards.Credential.Pages
{
    /// <summary>
    /// Interaction logic for SelectChangePasswordPagesPageView.xaml
    /// </summary>
    public partial class SelectChangePasswordPagesPageView : UserControl
    {
        public SelectChangePasswordPagesPageView()
        {
            InitializeComponent();
        }
    }
}
