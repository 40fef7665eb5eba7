/*
 * Filters the inherited device list by online status, using three flags loaded from the dynamic
 * group record whose id is passed in. Any database message about dynamic groups or devices calls
 * Refresh. Refresh reads that record in a fresh database context, copies its three flags, and then
 * queues RMDevices.Refresh on the dispatcher. Dispose first disposes the base and then drops the
 * message registrations.
 */
using System;
using System.Linq;
using DevExpress.Mvvm;
using DevExpress.Mvvm.POCO;
using VisuNetCC.Db;
using VisuNetCC.Db.Messages;
using VisuNetCC.Db.Models;

namespace VisuNetCC.Views.RMDevices
{
    public class DynamicGroupManagementViewModel : DeviceSetManagementViewModelBase, IDisposable
    {
        /// <summary>
        /// Building through ViewModelSource returns the DevExpress POCO-generated subclass rather
        /// than a plain instance.
        /// </summary>
        public static DynamicGroupManagementViewModel Create(int deviceGroupId)
        {
            return ViewModelSource.Create(() => new DynamicGroupManagementViewModel(deviceGroupId));
        }

        public DynamicGroupManagementViewModel(int deviceGroupId)
        {
            GroupDeviceId = deviceGroupId;
            // The flags stay false until Refresh runs, either on a message or when it is called
            // directly.
            RegisterAdditionalMessages();
        }

        public int GroupDeviceId { get; }

        public bool ShowOnline { get; set; }
        public bool ShowOffline { get; set; }
        public bool ShowOther { get; set; }

        private void RegisterAdditionalMessages()
        {
            // Both message kinds trigger the same full reload, and the message contents are
            // ignored.
            Messenger.Register<DbDeviceDynamicGroupChangedMessage>(this, message => { Refresh(); });
            Messenger.Register<DbDeviceChangedMessage>(this, message => { Refresh(); });
        }

        private void UnregisterAdditionalMessages()
        {
            Messenger.Unregister<DbDeviceDynamicGroupChangedMessage>(this, message => { Refresh(); });
            Messenger.Unregister<DbDeviceChangedMessage>(this, message => { Refresh(); });
        }

        /// <summary>
        /// Online status is the only criterion here.
        /// </summary>
        protected override bool ShouldIncludeRmDevice(VisuNetCC.DataTypes.DeviceItems.DeviceItem rm)
        {
            if (OnlineStatusMatches(rm))
            {
                return true;
            }

            return false;
        }

        private bool OnlineStatusMatches(VisuNetCC.DataTypes.DeviceItems.DeviceItem rm)
        {
            // Example: with ShowOnline false and both other flags true, an Online device fails,
            // while an Offline device or one with any other status passes. With all three flags
            // false, no device passes.
            if ((ShowOnline && rm.OnlineStatus == ConnectionStatus.Online) ||
                (ShowOffline && rm.OnlineStatus == ConnectionStatus.Offline) ||
                (ShowOther && rm.OnlineStatus != ConnectionStatus.Online && rm.OnlineStatus != ConnectionStatus.Offline))
            {
                return true;
            }

            return false;
        }

        public void Refresh()
        {
            using (Db.Db context = DbProvider.GetDb())
            {
                // If no record has this id, the flags keep their earlier values, and the list
                // refresh below still runs.
                if (context.DeviceDynamicGroups.Any(f => f.Id == GroupDeviceId))
                {
                    DeviceDynamicGroupModel deviceGroupModel = context.DeviceDynamicGroups.First(f => f.Id == GroupDeviceId);
                    ShowOnline = deviceGroupModel.ShowOnline;
                    ShowOffline = deviceGroupModel.ShowOffline;
                    ShowOther = deviceGroupModel.ShowOther;
                }
            }

            // The list refresh is queued, so it runs after Refresh returns, and the flags are
            // already updated by then.
            dispatcher.BeginInvoke(() =>
            {
                RMDevices.Refresh();
            });
        }
        
        public override void Dispose()
        {
            base.Dispose();
            UnregisterAdditionalMessages();
        }
    }
}
