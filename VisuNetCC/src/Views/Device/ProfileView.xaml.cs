/*
 * Code-behind for a profile grid control that focuses its grid when created.
 */
namespace VisuNetCC.Views.Device
{
    using System.Windows.Controls;
    using VisuNetCC.Infrastructure;
    using DevExpress.Xpf.Grid;
    using System.Windows.Input;

    public partial class ProfileView : UserControl
    {
        public ProfileView()
        {
            this.InitializeComponent();
            this.Dispatcher.ShutdownStarted += this.Dispatcher_ShutdownStarted;

            this.gridProfiles.Focus();
        }

        private void TableView_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Leaves the tunneling wheel event unhandled so it keeps routing and its bubbling
            // counterpart is still raised.
            e.Handled = false;
        }
    }
}
