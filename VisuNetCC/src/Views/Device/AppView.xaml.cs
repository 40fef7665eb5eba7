using System.Windows.Controls;
using DevExpress.Xpf.Data;
using DevExpress.Xpf.Grid;

namespace VisuNetCC.Views.Device
{
    /// <summary>
    /// interaction logic for AppView.xaml
    /// </summary>
    public partial class AppView : UserControl
    {
        public AppView()
        {
            InitializeComponent();

            // Must follow InitializeComponent, which creates gridApps.
            gridApps.Focus();
        }

        /// <summary>
        ///     GridView PreviewMouseWheel Event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TableView_PreviewMouseWheel(object sender, System.Windows.Input.MouseWheelEventArgs e)
        {
            // Leaves the wheel event unhandled so the grid and its parents still receive it and
            // scroll.
            e.Handled = false;
        }
    }
}
