/*
 * Code-behind for the credential wizard's start view; it only loads the XAML layout.
 */
using System.Windows.Controls;

namespace VisuNetCC.Wizards.Credential.Pages
{
    /// <summary>
    /// Interaction logic for StartCredentialPageView.xaml
    /// </summary>
    public partial class StartCredentialPageView : UserControl
    {
        public StartCredentialPageView()
        {
            InitializeComponent();
        }
    }
}
