/*
 * Holds the devices the user enters in the add-devices dialog as a BindingList that bound views
 * can edit and observe. Instances come from Create, which lets the DevExpress POCO view model
 * source build the view model, so the constructor is protected.
 */
using System.ComponentModel;
using DevExpress.Mvvm;
using DevExpress.Mvvm.DataAnnotations;
using DevExpress.Mvvm.POCO;
using VisuNetCC.Views.RMDevices.DataTypes;

namespace VisuNetCC.Dialogs;

/// <summary>
/// View model for the add devices manually dialog.
/// </summary>
[POCOViewModel]
public class AddDevicesManuallyViewModel : ViewModelBase
{
    #region Fluent API

    public static AddDevicesManuallyViewModel Create() => ViewModelSource<AddDevicesManuallyViewModel>.Create();

    #endregion

    private readonly BindingList<RMDeviceCommunicationItem> _devicesList = new();

    protected AddDevicesManuallyViewModel()
    {
        // In the designer, five sample host names fill the list so the dialog shows rows at design
        // time; at run time it starts empty.
        if (DevExpress.Mvvm.ViewModelBase.IsInDesignMode)
        {
            _devicesList.Add(new RMDeviceCommunicationItem{HostName = "Test1"});
            _devicesList.Add(new RMDeviceCommunicationItem{HostName = "Test2"});
            _devicesList.Add(new RMDeviceCommunicationItem{HostName = "Test3"});
            _devicesList.Add(new RMDeviceCommunicationItem{HostName = "Test4"});
            _devicesList.Add(new RMDeviceCommunicationItem{HostName = "Test5"});
        }
    }

    /// <summary>
    /// Contains all entered devices.
    /// </summary>
    public BindingList<RMDeviceCommunicationItem> DevicesList => _devicesList;
}
