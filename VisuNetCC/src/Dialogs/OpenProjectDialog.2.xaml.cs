/*
 * Constructs this WPF user control, loading its XAML-declared layout through InitializeComponent.
 */
using System.Windows.Controls;

namespace VisuNetCC.Dialogs
{
	public partial class OpenProjectDialog : UserControl
	{
		public OpenProjectDialog()
		{
			InitializeComponent();
		}
	}
}
