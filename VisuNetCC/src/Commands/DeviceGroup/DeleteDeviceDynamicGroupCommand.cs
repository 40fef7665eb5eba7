/*
 * Asks the user to confirm deleting a dynamic device group, then removes it from the database and
 * announces the deletion by id. Execute opens two separate database contexts: one reads the name
 * for the prompt and one does the removal, so no context stays open while the message box waits
 * for the user.
 */
using System.Linq;

using DevExpress.Mvvm;

using VisuNetCC.Db;
using VisuNetCC.Db.Interfaces;
using VisuNetCC.Db.Messages;
using VisuNetCC.Db.Models;

namespace VisuNetCC.Commands.DeviceGroup
{
    public class DeleteDeviceDynamicGroupCommand
    {
        private readonly IDbProvider dbProvider;
        private readonly IMessenger messenger;
        private readonly IMessageBoxService messageBoxService;

        public DeleteDeviceDynamicGroupCommand(IDbProvider dbProvider, IMessenger messenger, IMessageBoxService messageBoxService)
        {
            this.dbProvider = dbProvider;
            this.messenger = messenger;
            this.messageBoxService = messageBoxService;
        }

        public void Execute(int groupId)
        {
            string deviceDynamicGroupName = string.Empty;

            // Getting current group name
            using (var db = this.dbProvider.GetDb())
            {
                // First throws InvalidOperationException when no group has this id, so an unknown
                // id fails before any prompt is shown.
                deviceDynamicGroupName = db.DeviceDynamicGroups.First(x => x.Id == groupId).Name;
            }

            string messageText = $"Do you want to delete the group '{deviceDynamicGroupName}'?";

            MessageResult dialogResult = this.messageBoxService.ShowMessage(messageText, "Delete Group", MessageButton.YesNo);

            if (dialogResult == MessageResult.Yes)
            {
                using (var db = this.dbProvider.GetDb())
                {
                    // The group is loaded again because the first context is already disposed. If
                    // it has vanished since the prompt, First throws here and no message is sent.
                    var deviceGroup = db.DeviceDynamicGroups.First(x => x.Id == groupId);

                    db.DeviceDynamicGroups.Remove(deviceGroup);

                    db.SaveChanges();
                }

                this.messenger.Send(new DbDeviceDynamicGroupChangedMessage(groupId, Infrastructure.DataTypes.DeviceGroupChangeType.Deleted));
            }
        }
    }
}
