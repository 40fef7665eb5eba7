using System.Windows.Controls;

namespace VisuNetCC.Views.RMDevices.ActionDialogs
{
	/// <summary>
	/// Interaction logic for UploadSslCertificateDialog.xaml.
	/// </summary>
	public partial class UploadSslCertificateDialog : UserControl
	{
		public UploadSslCertificateDialog()
		{
			// Loads the XAML markup; named elements are null before this call.
			this.InitializeComponent();
		}
	}
}
