using System.Windows.Controls;

using VisuNetCC.Db.Models;

namespace VisuNetCC.Dialogs
{
    /// <summary>
    /// Interaction logic for ScanDevicesDialog.xaml
    /// </summary>
    public partial class ScanDevicesDialog : UserControl
    {
        /// <summary>
        /// InitializeComponent loads the XAML; named elements are null before it runs.
        /// </summary>
        public ScanDevicesDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Keeps the view model's SelectedEndPoints in step with the rows selected in the list.
        /// </summary>
        private void EndPoints_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var selected = ((ScanDevicesViewModel)DataContext).SelectedEndPoints;
            foreach (Views.RMDevices.DataTypes.RMDeviceCommunicationItem item in e.RemovedItems) selected.Remove(item);
            foreach (Views.RMDevices.DataTypes.RMDeviceCommunicationItem item in e.AddedItems) selected.Add(item);
        }
    }
}
