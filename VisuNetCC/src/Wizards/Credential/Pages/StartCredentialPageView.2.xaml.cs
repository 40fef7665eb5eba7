using System.Windows.Controls;

namespace VisuNetCC.Wizards.Credential.Pages;

/// <summary>
/// Interaction logic for StartCredentialPageView.xaml
/// </summary>
public partial class StartCredentialPageView : UserControl
{
    public StartCredentialPageView()
    {
        // Named elements from the XAML are only assigned once this call returns.
        InitializeComponent();
    }
}
