/*
 * Constructs this WPF user control; its visual content comes from XAML markup.
 */
using System.Windows.Controls;

namespace VisuNetCC.Dialogs
{
	public partial class RenameRmDialogView : UserControl
	{
		public RenameRmDialogView()
		{
			InitializeComponent();
		}
	}
}
