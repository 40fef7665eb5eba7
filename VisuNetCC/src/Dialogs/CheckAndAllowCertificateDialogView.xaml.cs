/*
 * Code-behind for the dialog that shows a device certificate for the user to check; it only loads
 * its XAML.
 */
namespace VisuNetCC.Dialogs
{
    using System.Windows;
    using System.Windows.Controls;

    public partial class CheckAndAllowCertificateDialogView : UserControl
    {
        public CheckAndAllowCertificateDialogView()
        {
            this.InitializeComponent();
        }
    }
}
