/*
 * Code-behind for a WPF user control whose content is defined entirely in its XAML.
 */
namespace VisuNetCC.Views.Device
{
    using System.Windows.Controls;
    using VisuNetCC.Infrastructure;

    public partial class OnlineDataView : UserControl
    {
        public OnlineDataView()
        {
            this.InitializeComponent();
        }
    }
}
