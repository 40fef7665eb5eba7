using System.Windows.Controls;

namespace VisuNetCC.Views.Main
{
	public partial class MainUpdateView : UserControl
	{
		public MainUpdateView()
		{
			this.InitializeComponent();
		}
	}
}
