/*
 * Code-behind for a WPF user control whose constructor only builds its XAML-defined content
 * through InitializeComponent.
 */
using System.Windows.Controls;

namespace VisuNetCC.Dialogs
{
    /// <summary>
    /// Interaction logic for AddMultipleLicenseKeysDialog.xaml
    /// </summary>
    public partial class AddMultipleLicenseKeysDialog : UserControl
    {
        public AddMultipleLicenseKeysDialog()
        {
            this.InitializeComponent();

        }
    }
}
