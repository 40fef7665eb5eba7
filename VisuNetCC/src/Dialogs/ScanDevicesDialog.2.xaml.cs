/*
 * Constructs this WPF user control; InitializeComponent builds its XAML-declared visual tree.
 */
using System.Windows.Controls;

namespace VisuNetCC.Dialogs
{
	public partial class ScanDevicesDialog : UserControl
	{
		public ScanDevicesDialog()
		{
			InitializeComponent();
		}
	}
}
