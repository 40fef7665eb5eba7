/*
 * Code-behind for the SSL certificate import dialog view; the constructor only builds the controls
 * declared in XAML.
 */
using System.Windows.Controls;

namespace VisuNetCC.Views.RMDevices.ActionDialogs
{
    /// <summary>
    /// Interaction logic for ImportSslCertificateDialog.xaml
    /// </summary>
    public partial class ImportSslCertificateDialog : UserControl
    {
        public ImportSslCertificateDialog()
        {
            InitializeComponent();
        }
    }
}
