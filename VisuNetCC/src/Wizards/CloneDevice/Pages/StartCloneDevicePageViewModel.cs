/*
 * Backs the clone wizard's first page. It shows only Next and Cancel, and both navigation
 * directions stay disabled until the page has loaded the wizard's shared CloneDeviceModel.
 */
using DevExpress.Mvvm;
using System.Collections.ObjectModel;
using System.ComponentModel;
using VisuNetCC.DataTypes.DeviceItems;

namespace VisuNetCC.Wizards.CloneDevice.Pages
{
    public class StartCloneDevicePageViewModel : PageViewModelBase, ISupportWizardNextCommand, ISupportWizardBackCommand
    {
        public ObservableCollection<CloneDeviceItem> Devices { get; } = new ObservableCollection<CloneDeviceItem>();

        Model.CloneDeviceModel model;

        public StartCloneDevicePageViewModel()
        {
            ShowBackButton = false;
            ShowNextButton = true;
            ShowCancelButton = true;
        }

        public override void OnLoaded()
        {
            // Parent must be a CloneDeviceWizardViewModel, or this cast throws.
            this.model = ((CloneDeviceWizardViewModel)this.Parent).CloneDeviceModel;
        }

        public bool CanGoForward => model != null;

        public void OnGoForward(CancelEventArgs e)
        {
        }

        public bool CanGoBack => model != null;

        public void OnGoBack(CancelEventArgs e)
        {
        }
    }
}
