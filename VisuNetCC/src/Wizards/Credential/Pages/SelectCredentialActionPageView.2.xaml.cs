using System.Windows.Controls;

namespace VisuNetCC.Wizards.Credential.Pages;

/// <summary>
/// Interaction logic for SelectCredentialActionPageView.xaml
/// </summary>
public partial class SelectCredentialActionPageView : UserControl
{
    public SelectCredentialActionPageView()
    {
        // Loads the XAML layout, so any constructor code touching named controls must follow this.
        InitializeComponent();
    }
}
