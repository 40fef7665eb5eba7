using System.Windows.Controls;
using DevExpress.Mvvm.POCO;

namespace VisuNetCC.Views.Main
{
	public partial class MainUpdateView : UserControl
	{
		/// <summary>
		/// The proxy's virtual properties raise the change notifications the bindings depend on.
		/// </summary>
		public MainUpdateView()
		{
			this.InitializeComponent();
			// No caller creates the update view model; the view does, as its POCO proxy.
			this.DataContext = ViewModelSource.Create<MainUpdateViewModel>();
		}
	}
}
