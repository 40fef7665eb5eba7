/*
 * Confirms and deletes an ordinary device group after detaching every device that belongs to it.
 * Execute reads the group name in one database context for the prompt. On Yes, a second context
 * clears each member device's ParentGroup, saves, then removes the group and saves again. After
 * the database work it sends one changed message per detached device and then a group-deleted
 * message, so listeners hear about the devices before the group.
 */
using System.Collections.Generic;
using System.Linq;

using DevExpress.Mvvm;

using Microsoft.EntityFrameworkCore;

using VisuNetCC.Db;
using VisuNetCC.Db.Interfaces;
using VisuNetCC.Db.Messages;
using VisuNetCC.Db.Models;
using VisuNetCC.Infrastructure;

namespace VisuNetCC.Commands.DeviceGroup
{
    public class DeleteDeviceGroupCommand
    {
        private readonly IDbProvider dbProvider;
        private readonly IMessenger messenger;
        private readonly IMessageBoxService messageBoxService;

        public DeleteDeviceGroupCommand(IDbProvider dbProvider, IMessenger messenger, IMessageBoxService messageBoxService)
        {
            this.dbProvider = dbProvider;
            this.messenger = messenger;
            this.messageBoxService = messageBoxService;
        }

        public void Execute(int groupId)
        {
            string deviceGroupName = string.Empty;

            // Getting current group name
            using (var db = this.dbProvider.GetDb())
            {
                deviceGroupName = db.DeviceGroups.First(x => x.Id == groupId).Name;
            }

            string messageText = $"Do you want to delete the group '{deviceGroupName}'?";

            MessageResult dialogResult = this.messageBoxService.ShowMessage(messageText, "Delete Group", MessageButton.YesNo);

            if (dialogResult == MessageResult.Yes)
            {
                var changedDeviceIds = new List<int>();

                using (var db = this.dbProvider.GetDb())
                {
                    // Include loads ParentGroup so the filter and the null assignment act on that
                    // navigation. Member devices are moved to no group, not deleted.
                    foreach (var device in db.Devices.Include(x => x.ParentGroup).Where(x => x.ParentGroup.Id == groupId))
                    {
                        device.ParentGroup = null;
                        db.Devices.Update(device);
                        changedDeviceIds.Add(device.Id);
                    }

                    // Saving the detached devices before removing the group means no device row
                    // still refers to the group when it is deleted.
                    db.SaveChanges();

                    var deviceGroup = db.DeviceGroups.First(x => x.Id == groupId);

                    db.DeviceGroups.Remove(deviceGroup);

                    db.SaveChanges();
                }

                foreach (int deviceId in changedDeviceIds)
                {
                    this.messenger.Send(new DbDeviceChangedMessage(deviceId, DeviceChangeType.Changed, false));
                }

                this.messenger.Send(new DbDeviceGroupChangedMessage(groupId, Infrastructure.DataTypes.DeviceGroupChangeType.Deleted));
            }
        }
    }
}
