/*
 * WPF user control whose code-behind only builds its XAML-defined content when constructed.
 */
using System.Windows.Controls;

namespace VisuNetCC.Wizards.Credential.Pages;

public partial class SelectChangePasswordPagesPageView : UserControl
{
    public SelectChangePasswordPagesPageView()
    {
        // Builds the controls declared in the markup; they don't exist before this call.
        InitializeComponent();
    }
}
