using System.Windows.Controls;

namespace VisuNetCC.Views.RMDevices.ActionDialogs
{
	/// <summary>
	/// Interaction logic for UploadSettingsDialog.xaml.
	/// </summary>
	public partial class UploadSettingsDialog : UserControl
	{
		public UploadSettingsDialog()
		{
			// Loads the XAML markup; named elements are null before this call.
			this.InitializeComponent();
		}
	}
}
