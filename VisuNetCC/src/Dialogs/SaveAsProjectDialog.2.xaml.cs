/*
 * Constructs this WPF user control, loading its markup layout via InitializeComponent.
 */
using System.Windows.Controls;

namespace VisuNetCC.Dialogs
{
	public partial class SaveAsProjectDialog : UserControl
	{
		public SaveAsProjectDialog()
		{
			InitializeComponent();
		}
	}
}
