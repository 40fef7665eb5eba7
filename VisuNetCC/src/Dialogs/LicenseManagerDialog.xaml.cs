using System.Windows.Controls;

namespace VisuNetCC.Dialogs;

/// <summary>
///     Interaction logic for LicenseManagerDialog.xaml
/// </summary>
public partial class LicenseManagerDialog : UserControl
{
    /// <summary>
    /// The layout is an empty Grid.
    /// </summary>
    public LicenseManagerDialog()
    {
        InitializeComponent();
    }
}
