/*
 * Code-behind for the change password dialog; it only loads its XAML.
 */
namespace VisuNetCC.Dialogs
{
    using System.Windows.Controls;

    public partial class ChangePasswordDialog : UserControl
    {
        public ChangePasswordDialog()
        {
            this.InitializeComponent();
        }
    }
}
