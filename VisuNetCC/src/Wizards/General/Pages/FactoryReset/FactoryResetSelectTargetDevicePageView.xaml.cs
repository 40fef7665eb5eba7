/*
 * Code-behind for the target-device page; it lets the grid select only valid rows whose device
 * item is marked compatible.
 */
using System.Windows;
using System.Windows.Controls;
using VisuNetCC.DataTypes.DeviceItems;

namespace VisuNetCC.Wizards.General.Pages.FactoryReset
{
    public partial class FactoryResetSelectTargetDevicePageView : UserControl
    {
        public FactoryResetSelectTargetDevicePageView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The row handle is checked first, so the cast and the IsCompatible read happen only for
        /// real rows.
        /// </summary>
        private void TableViewEx_CanSelectRow(object sender, Controls.CanSelectRowEventArgs e)
        {
            e.CanSelect = ((DevExpress.Xpf.Grid.TableView)sender).Grid.IsValidRowHandle(e.RowHandle) && ((FactoryResetDeviceItem)e.Row).IsCompatible;
        }
    }
}
