/*
 * Constructs this WPF user control, building its layout from XAML markup.
 */
using System.Windows.Controls;

namespace VisuNetCC.Dialogs
{
	public partial class RebootDialog : UserControl
	{
		public RebootDialog()
		{
			InitializeComponent();
		}
	}
}
