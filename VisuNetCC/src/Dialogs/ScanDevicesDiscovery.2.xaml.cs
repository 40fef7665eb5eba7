/*
 * Constructs this WPF user control, creating its layout from XAML markup.
 */
using System.Windows.Controls;

namespace VisuNetCC.Dialogs
{
	public partial class ScanDevicesDiscovery : UserControl
	{
		public ScanDevicesDiscovery()
		{
			InitializeComponent();
		}
	}
}
