/*
 * Code-behind for the shared credential list page. It only loads the XAML.
 */
using System.Windows.Controls;

namespace VisuNetCC.Wizards.Credential.Pages;

public partial class CredentialManagerListPageBase : UserControl
{
    public CredentialManagerListPageBase()
    {
        InitializeComponent();
    }
}
