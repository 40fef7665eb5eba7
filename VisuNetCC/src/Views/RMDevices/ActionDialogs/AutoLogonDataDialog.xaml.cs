/*
 * Code-behind for a WPF UserControl that only loads its XAML-defined layout through
 * InitializeComponent.
 */
using System.Windows.Controls;

namespace VisuNetCC.Views.RMDevices.ActionDialogs
{
    /// <summary>
    /// Interaction logic for AutoLogonDataDialog.xaml
    /// </summary>
    public partial class AutoLogonDataDialog : UserControl
    {
        public AutoLogonDataDialog()
        {
            InitializeComponent();
        }
    }
}
