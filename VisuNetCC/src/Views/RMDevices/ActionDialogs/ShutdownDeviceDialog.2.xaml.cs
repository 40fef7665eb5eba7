using System.Windows.Controls;

namespace VisuNetCC.Views.RMDevices.ActionDialogs
{
	/// <summary>
	/// Interaction logic for ShutdownDeviceDialog.xaml.
	/// </summary>
	public partial class ShutdownDeviceDialog : UserControl
	{
		public ShutdownDeviceDialog()
		{
			// Loads the XAML markup; named elements are null before this call.
			this.InitializeComponent();
		}
	}
}
