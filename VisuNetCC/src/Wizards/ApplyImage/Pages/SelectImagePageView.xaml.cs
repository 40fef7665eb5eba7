/*
 * Handles the per-row button in the image list. It copies that row's ImageDeviceItem into the page
 * view model's SelectedDevice and then opens one shared flyout anchored to the clicked element.
 */
using DevExpress.Data.Extensions;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Editors.Flyout;
using System.Windows;
using System.Windows.Controls;
using VisuNetCC.DataTypes.DeviceItems;

namespace VisuNetCC.Wizards.ApplyImage.Pages
{
    /// <summary>
    /// Interaction logic for SelectImagePageView.xaml
    /// </summary>
    public partial class SelectImagePageView : UserControl
    {
        public SelectImagePageView()
        {
            InitializeComponent();
        }

        private void OpenFlyout(object sender, RoutedEventArgs e)
        {
            // Senders that are not FrameworkElements are ignored.
            if (!(sender is FrameworkElement btn))
                return;

            // The flyout shows the row's device.
            ((SelectImagePageViewModel)DataContext).SelectedDevice = (ImageDeviceItem)btn.DataContext;
            // The device is set before the flyout opens, so it already shows that device when it
            // appears.
            flyoutControl.PlacementTarget = btn;
            flyoutControl.IsOpen = true;
        }
    }
}
