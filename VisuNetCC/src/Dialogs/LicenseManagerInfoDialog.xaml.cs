using System.Windows.Controls;

namespace VisuNetCC.Dialogs;

/// <summary>
///     Interaction logic for LicenseManagerInfoDialog.xaml
/// </summary>
public partial class LicenseManagerInfoDialog : UserControl
{
    /// <summary>
    /// The layout is an empty Grid.
    /// </summary>
    public LicenseManagerInfoDialog()
    {
        InitializeComponent();
    }
}
