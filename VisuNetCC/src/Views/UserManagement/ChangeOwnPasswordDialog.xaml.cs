using System.Windows.Controls;

namespace VisuNetCC.Views.UserManagement;

/// <summary>
/// Interaction logic for ChangeOwnPasswordDialog.xaml.
/// </summary>
public partial class ChangeOwnPasswordDialog : UserControl {
    /// <summary>
    /// Builds the dialog content from its XAML. Nothing else is set up here.
    /// </summary>
    public ChangeOwnPasswordDialog()
        => InitializeComponent();
}
