/*
 * Limits which device rows the cleanup target grid lets the user select.
 */
using System.Windows.Controls;

using VisuNetCC.Controls;
using VisuNetCC.DataTypes.DeviceItems;

namespace VisuNetCC.Wizards.Cleanup.Pages
{
    /// <summary>
    /// Interaction logic for CleanupSelectTargetDevicePageView.xaml
    /// </summary>
    public partial class CleanupSelectTargetDevicePageView : UserControl
    {
        public CleanupSelectTargetDevicePageView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// A row is selectable only if its handle is valid, the device is online and, read as a
        /// DiskDeviceItem, it reports CleanupSupported. The handle check comes first, so &amp;&amp;
        /// stops before e.Row is cast when the handle is invalid.
        /// </summary>
        private void TableViewEx_CanSelectRow(object sender, CanSelectRowEventArgs e)
        {
            e.CanSelect = (((DevExpress.Xpf.Grid.TableView)sender).Grid.IsValidRowHandle(e.RowHandle)
                 && ((DeviceItem)e.Row).OnlineStatus == Db.Models.ConnectionStatus.Online
                 && ((((DeviceItem)e.Row).IsWriteFilterEnabled) == false || ((DeviceItem)e.Row).IsWriteFilterEnabled) && ((DiskDeviceItem)e.Row).CleanupSupported);
        }
    }
}
