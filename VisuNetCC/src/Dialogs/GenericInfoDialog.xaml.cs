using System.Windows.Controls;

namespace VisuNetCC.Dialogs;

/// <summary>
///     Interaction logic for GenericInfoDialog.xaml
/// </summary>
public partial class GenericInfoDialog : UserControl
{
    /// <summary>
    /// Displays Title, SubTitle and Description of its DataContext, each wrapping.
    /// </summary>
    public GenericInfoDialog()
    {
        InitializeComponent();
    }
}
