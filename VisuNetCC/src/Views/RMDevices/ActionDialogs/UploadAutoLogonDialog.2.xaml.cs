using System.Windows.Controls;

namespace VisuNetCC.Views.RMDevices.ActionDialogs
{
	/// <summary>
	/// Interaction logic for UploadAutoLogonDialog.xaml.
	/// </summary>
	public partial class UploadAutoLogonDialog : UserControl
	{
		public UploadAutoLogonDialog()
		{
			// Loads the XAML markup; named elements are null before this call.
			this.InitializeComponent();
		}
	}
}
