/*
 * Constructs this WPF user control; its layout loads through InitializeComponent.
 */
using System.Windows.Controls;

namespace VisuNetCC.Dialogs
{
	public partial class ScanDevicesIpRange : UserControl
	{
		public ScanDevicesIpRange()
		{
			InitializeComponent();
		}
	}
}
