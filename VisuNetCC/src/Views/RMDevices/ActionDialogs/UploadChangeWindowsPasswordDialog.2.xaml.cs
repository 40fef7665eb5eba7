/*
 * Code-behind for a WPF dialog user control with no logic beyond loading its markup.
 */
using System.Windows.Controls;

namespace VisuNetCC.Views.RMDevices.ActionDialogs
{
	/// <summary>
	/// Interaction logic for UploadChangeWindowsPasswordDialog.xaml.
	/// </summary>
	public partial class UploadChangeWindowsPasswordDialog : UserControl
	{
		public UploadChangeWindowsPasswordDialog()
		{
			// Builds the visual tree declared in the markup.
			this.InitializeComponent();
		}
	}
}
