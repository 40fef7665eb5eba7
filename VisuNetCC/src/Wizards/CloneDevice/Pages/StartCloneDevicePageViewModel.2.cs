/*
 * First page of the clone wizard. It hides the Back button, fetches the shared CloneDeviceModel
 * from the parent wizard on load, and allows moving on once that model is set. The cast in
 * OnLoaded throws if the parent is not a CloneDeviceWizardViewModel.
 */
using VisuNetCC.Wizards.CloneDevice.Model;

namespace VisuNetCC.Wizards.CloneDevice.Pages;

using System.Collections.ObjectModel;
using System.ComponentModel;
using DataTypes.DeviceItems;
using DevExpress.Mvvm;
using Infrastructure;

public class StartCloneDevicePageViewModel : PageViewModelBase, ISupportWizardNextCommand, ISupportWizardBackCommand
{
    private CloneDeviceModel model;
    
    public ObservableCollection<CloneDeviceItem> Devices { get; } =
        new ObservableCollection<CloneDeviceItem>();

    public StartCloneDevicePageViewModel()
    {
        this.ShowBackButton = false;
        this.ShowNextButton = true;
        this.ShowCancelButton = true;
    }

    public override void OnLoaded()
    {
        this.model = ((CloneDeviceWizardViewModel)this.Parent).CloneDeviceModel;
    }

    public bool CanGoForward
    {
        get
        {
            return this.model != null;
        }
    }

    public void OnGoForward(CancelEventArgs e)
    {
    }

    public bool CanGoBack
    {
        get { return this.model != null; }
    }

    public void OnGoBack(CancelEventArgs e)
    {
    }
}
