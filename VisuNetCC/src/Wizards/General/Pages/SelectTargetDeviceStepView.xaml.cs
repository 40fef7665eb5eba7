/*
 * Code-behind for the target-device selection page. Its only logic decides, row by row, whether
 * the device grid lets the user select a device, using the device's online and write-filter state
 * and the view model's whitelist flag.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using VisuNetCC.Infrastructure;

namespace VisuNetCC.Wizards.General.Pages
{
    /// <summary>
    /// Interaction logic for SelectTargetDevicePageView.xaml
    /// </summary>
    public partial class SelectTargetDevicePageView : UserControl
    {
        private List<WizardViewModel> allowedWizardsWithWriteFilterEnabled;
        public SelectTargetDevicePageView()
        {
            InitializeComponent();
            allowedWizardsWithWriteFilterEnabled = new List<WizardViewModel>();
        }

        private void TableViewEx_CanSelectRow(object sender, Controls.CanSelectRowEventArgs e)
        {
            // With a null DataContext the flag falls back to false, so devices with the write
            // filter on cannot be selected.
            var isWizardOnWhiteList = ((SelectTargetDevicePageViewModel)DataContext)?.IsWizardOnWriteFilterWhitelist ?? false;
            // && short-circuits, so e.Row is cast only for valid row handles. For example, an
            // online device with the write filter on is selectable only when the wizard is
            // whitelisted.
            e.CanSelect = ((DevExpress.Xpf.Grid.TableView)sender).Grid.IsValidRowHandle(e.RowHandle)
                && ((DataTypes.DeviceItems.DeviceItem)e.Row).OnlineStatus == Db.Models.ConnectionStatus.Online
                && (!((DataTypes.DeviceItems.DeviceItem)e.Row).IsWriteFilterEnabled
                    || (((DataTypes.DeviceItems.DeviceItem)e.Row).IsWriteFilterEnabled && isWizardOnWhiteList));
        }
    }
}
