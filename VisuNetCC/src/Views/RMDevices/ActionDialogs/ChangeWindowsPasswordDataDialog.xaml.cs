/*
 * Code-behind for a WPF UserControl whose constructor only loads the XAML-defined layout through
 * InitializeComponent.
 */
using System.Windows.Controls;

namespace VisuNetCC.Views.RMDevices.ActionDialogs
{
    /// <summary>
    /// Interaction logic for ChangeWindowsPasswordDataDialog.xaml
    /// </summary>
    public partial class ChangeWindowsPasswordDataDialog : UserControl
    {
        public ChangeWindowsPasswordDataDialog()
        {
            InitializeComponent();
        }
    }
}
