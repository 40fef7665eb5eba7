/*
 * Code-behind for the factory reset task runner page; it only loads the XAML-defined layout.
 */
using System.Windows.Controls;

namespace VisuNetCC.Wizards.General.Pages.FactoryReset
{
	/// <summary>
	/// Interaction logic for FactoryResetTaskRunnerPageView.xaml
	/// </summary>
	public partial class FactoryResetTaskRunnerPageView : UserControl
	{
		public FactoryResetTaskRunnerPageView()
		{
			InitializeComponent();
		}
	}
}
