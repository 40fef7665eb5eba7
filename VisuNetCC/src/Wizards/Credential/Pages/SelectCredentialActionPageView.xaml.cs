/*
 * Code-behind for the credential action selection view; it only loads the XAML layout through
 * InitializeComponent.
 */
using System.Windows.Controls;

namespace VisuNetCC.Wizards.Credential.Pages
{
    /// <summary>
    /// Interaction logic for SelectCredentialActionPageView.xaml
    /// </summary>
    public partial class SelectCredentialActionPageView : UserControl
    {
        public SelectCredentialActionPageView()
        {
            InitializeComponent();
        }
    }
}
