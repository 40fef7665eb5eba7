/*
 * Code-behind for a WPF user control whose content comes only from its XAML.
 */
namespace VisuNetCC.Views.Device
{
    using System.Windows.Controls;
    using VisuNetCC.Infrastructure;

    public partial class OfflineDataView : UserControl
    {
        public OfflineDataView()
        {
            this.InitializeComponent();
        }
    }
}
