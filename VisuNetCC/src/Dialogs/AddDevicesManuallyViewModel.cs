/*
 * Holds the editable list of devices for the add-devices-manually dialog. At runtime the list
 * starts empty. In the designer it is filled with five sample hosts so that the bound view shows
 * rows.
 */
using DevExpress.Mvvm;
using DevExpress.Mvvm.DataAnnotations;
using DevExpress.Mvvm.POCO;
using VisuNetCC.Views.RMDevices.DataTypes;
using System.ComponentModel;

namespace VisuNetCC.Dialogs
{
   [POCOViewModel]
   public class AddDevicesManuallyViewModel : ViewModelBase
   {
      public static AddDevicesManuallyViewModel Create()
      {
         return ViewModelSource.Create(() => new AddDevicesManuallyViewModel());
      }

      /// <summary>
      /// BindingList raises list-change events, so a bound grid sees rows that are added or removed
      /// through DevicesList.
      /// </summary>
      private readonly BindingList<RMDeviceCommunicationItem> _devicesList = new BindingList<RMDeviceCommunicationItem>();

      protected AddDevicesManuallyViewModel()
      {
         if (IsInDesignMode)
         {
            _devicesList.Add(new RMDeviceCommunicationItem { HostName = "Test1" }); 
            _devicesList.Add(new RMDeviceCommunicationItem { HostName = "Test2" });
            _devicesList.Add(new RMDeviceCommunicationItem { HostName = "Test3" });
            _devicesList.Add(new RMDeviceCommunicationItem { HostName = "Test4" });
            _devicesList.Add(new RMDeviceCommunicationItem { HostName = "Test5" });
         }
      }

      /// <summary>
      /// Returns the same list instance every time, so edits made by the view land in this field.
      /// </summary>
      public BindingList<RMDeviceCommunicationItem> DevicesList => _devicesList;
   }
}
