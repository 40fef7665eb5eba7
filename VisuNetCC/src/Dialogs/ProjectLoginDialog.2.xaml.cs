/*
 * Constructs this WPF user control; InitializeComponent loads the markup-defined layout.
 */
using System.Windows.Controls;

namespace VisuNetCC.Dialogs
{
	public partial class ProjectLoginDialog : UserControl
	{
		public ProjectLoginDialog()
		{
			InitializeComponent();
		}
	}
}
