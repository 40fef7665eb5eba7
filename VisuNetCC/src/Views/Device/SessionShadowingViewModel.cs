/*
 * Shows a device's online data, such as screenshot, host name, status and desktop sharing, and
 * starts session shadowing for it. Navigating to the view loads the device with its online data
 * from the database, then subscribes to messenger messages. Device, project and user change
 * messages trigger a reload or a property refresh. Loaded values are applied on the UI thread
 * through the dispatcher, and leaving the view unsubscribes.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Media.Imaging;
using DevExpress.Mvvm;
using DevExpress.Mvvm.DataAnnotations;
using DevExpress.Mvvm.POCO;
using DevExpress.Xpf.WindowsUI.Navigation;
using Microsoft.EntityFrameworkCore;
using VisuNetCC.Commands.RMDevice;
using VisuNetCC.CommunicationServices;
using VisuNetCC.Db;
using VisuNetCC.Db.Base;
using VisuNetCC.Db.Interfaces;
using VisuNetCC.Db.Messages;
using VisuNetCC.Db.Models;
using VisuNetCC.Infrastructure;
using VisuNetCC.Infrastructure.DataTypes;
using VisuNetCC.Infrastructure.Helper;
using VisuNetCC.Infrastructure.Interfaces;
using VisuNetCC.Infrastructure.Messages;

namespace VisuNetCC.Views.Device
{
   [POCOViewModel]
   public class SessionShadowingViewModel : DbDataAwareViewModelBase
   {
      private readonly IMessenger messenger;
      private readonly IDialogService dialogService;
      private readonly IDbProvider dbProvider;
      private readonly RmDeviceServiceLocator rmDeviceServiceLocator;
      private readonly IPrivilegeService privilegeService;
      private readonly IMessageBoxService messageBoxService;
      private readonly IDispatcher dispatcher;

      /// <summary>
      /// ViewModelSource builds the DevExpress POCO proxy, which raises change notifications for
      /// the virtual properties and creates commands from [Command] methods.
      /// </summary>
      public static SessionShadowingViewModel Create(int deviceId)
      {
         return ViewModelSource.Create(() => new SessionShadowingViewModel(deviceId));
      }

      public SessionShadowingViewModel(int deviceId)
      {
         this.DeviceId = deviceId;
         this.messenger = IoC.Instance.Get<IMessenger>();
         this.dialogService = IoC.Instance.Get<IDialogService>();
         this.dbProvider = IoC.Instance.Get<IDbProvider>();
         this.privilegeService = IoC.Instance.Get<IPrivilegeService>();
         this.rmDeviceServiceLocator = IoC.Instance.Get<RmDeviceServiceLocator>();
         this.messageBoxService = IoC.Instance.Get<IMessageBoxService>();
         this.dispatcher = IoC.Instance.Get<IDispatcher>();
      }

      /// <summary>
      /// Data is loaded before subscribing, so a change message cannot start a refresh before the
      /// first load.
      /// </summary>
      public async Task NavigatedToAsync(NavigationEventArgs e)
      {
         await RefreshDataAsync();
         this.RegisterMessages();
      }

      public void NavigatingFrom(NavigatingEventArgs e)
      {
         this.UnregisterMessages();
      }

      public virtual int DeviceId { get; set; }

      public virtual bool AreOnlineDataAvailable { get; protected set; }

      public virtual BitmapImage Screenshot { get; protected set; }

      public virtual string HostName { get; protected set; }

      public virtual ConnectionStatus Status { get; set; }

      public virtual bool DesktopSharingEnabled { get; set; }
      
      #region Commands

      [Command]
      public void StartSessionShadowing()
      {
         // The key must match a document manager service registered on the view; the command
         // receives it to open the shadowing window.
         var windowedDocumentService = this.GetService<IDocumentManagerService>("windowedDocumentService");
         IoC.Instance.Get<SessionShadowingCommand>().Execute(this.DeviceId, windowedDocumentService);
      }

      /// <summary>
      /// Shadowing is allowed only for an Online or Disconnected device, a user with the RemoteInteraction
      /// privilege, and loaded online data; every other case returns false.
      /// </summary>
      public bool CanStartSessionShadowing()
      {
         if (this.Status == ConnectionStatus.Online || this.Status == ConnectionStatus.Offline)
         {
            if (this.privilegeService.HasPrivilege(Privilege.RemoteInteraction))
            {
               return this.AreOnlineDataAvailable;
            }
         }

         return false;
      }
      #endregion Commands

      private void ClearData()
      {
         this.AreOnlineDataAvailable = false;
         this.Screenshot = null;
         this.HostName = string.Empty;
         this.Status = ConnectionStatus.Unknown;
         this.DesktopSharingEnabled = false;
      }
      public async Task RefreshDataAsync()
      {
         try
         {
            DeviceModel deviceModelFromDb = null;
            // The query captures this local copy instead of the property.
            int deviceId = this.DeviceId;
            Db.Db db;
            using (db = this.dbProvider.GetDb())
            {
               // Include loads OnlineData with the device, so it can still be read after the
               // context is disposed below. FirstAsync throws when no device has this id; the
               // catch then logs it, and the shown values stay unchanged.
               deviceModelFromDb = await db.Devices.Include(x => x.OnlineData).FirstAsync(x => x.Id == deviceId);
            }

            // Property setters raise change notifications, so they run on the UI thread rather
            // than the thread that did the query.
            this.dispatcher.BeginInvoke(() =>
            {
               if (deviceModelFromDb?.OnlineData?.OnlineData != null)
               {
                  this.AreOnlineDataAvailable = true;
                  this.Screenshot = BitmapImageHelper.DeserializeImage(deviceModelFromDb.OnlineData.OnlineData.Screenshot);
                  this.HostName = deviceModelFromDb.HostName;
                  this.Status = deviceModelFromDb.Status;
                  this.DesktopSharingEnabled = deviceModelFromDb.OnlineData.OnlineData.DesktopSharingEnabled;
               }
               else
               {
                  // Without online data everything resets, for example Status to Unknown and
                  // HostName to empty, so stale values from an earlier load are not shown.
                  this.ClearData();
               }
               
            });
         }
         catch (Exception ex)
         {
            Log.Error(this,
               "Could not update online data in session shadowing view.",
               ex);
         }
      }

      public override void RefreshData()
      {
      }

      public override void RegisterMessages()
      {
         this.messenger?.Register<DbProjectChangedMessage>(this, this.OnProjectLoadedMessage);
         this.messenger?.Register<DbDeviceChangedMessage>(this, this.OnDeviceChangedMessage);
         this.messenger?.Register<CurrentUserChangedMessage>(this, this.OnCurrentUserChangedMessage);
      }

      public override void UnregisterMessages()
      {
         this.messenger?.Unregister<DbProjectChangedMessage>(this, this.OnProjectLoadedMessage);
         this.messenger?.Unregister<DbDeviceChangedMessage>(this, this.OnDeviceChangedMessage);
         this.messenger?.Unregister<CurrentUserChangedMessage>(this, this.OnCurrentUserChangedMessage);
      }

      private void OnDeviceChangedMessage(DbDeviceChangedMessage obj)
      {
         // Only online data changes for this device trigger a reload, which runs on a worker
         // thread to keep the caller free.
         if (obj.DeviceId == this.DeviceId)
         {
            if (obj.DeviceChangeType == DeviceChangeType.OnlineDataChanged)
            {
               Task.Run(this.RefreshDataAsync);
            }
         }
      }
      
      private void OnProjectLoadedMessage(DbProjectChangedMessage obj)
      {
         // A project change can affect any device, so it always reloads.
         Task.Run(this.RefreshDataAsync);
      } 
      
      private void OnCurrentUserChangedMessage(CurrentUserChangedMessage obj)
      {
         // Re-raises every property change after a user switch, so bindings read their values
         // again.
         this.RaisePropertiesChanged();
      }
   }
}
