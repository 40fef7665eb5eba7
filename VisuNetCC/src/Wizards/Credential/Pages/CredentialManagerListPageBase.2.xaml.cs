/*
 * Code-behind for a credential list user control. Its constructor only loads the XAML markup,
 * which creates the named elements the markup declares.
 */
using System.Windows;
using System.Windows.Controls;

namespace VisuNetCC.Wizards.Credential.Pages
{
    /// <summary>
    /// Interaction logic for CredentialManagerListPageBase.xaml
    /// </summary>
    public partial class CredentialManagerListPageBase : UserControl
    {
        public CredentialManagerListPageBase()
        {
            InitializeComponent();
        }
    }
}
