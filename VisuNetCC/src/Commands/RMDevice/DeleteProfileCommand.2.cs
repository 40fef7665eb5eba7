/*
 * Deletes one profile from a device's offline data after the user confirms. A first database
 * context reads the profile name, host name and port for the confirmation text. After a Yes, a
 * second context reloads the device, drops the profile by its GUID, marks the offline data dirty
 * and saves. A DbDeviceChangedMessage then tells listeners that the device changed.
 */
using System.Linq;
using Microsoft.EntityFrameworkCore;
using VisuNetCC.Db;
using VisuNetCC.Db.Interfaces;
using VisuNetCC.Db.Messages;
using VisuNetCC.Infrastructure.DataTypes;
using DevExpress.Mvvm;

namespace VisuNetCC.Commands.RMDevice
{
    public class DeleteProfileCommand
    {
        private readonly IMessageBoxService messageBoxService;
        private readonly IDbProvider dbProvider;
        private readonly IMessenger messenger;

        public DeleteProfileCommand(IDbProvider dbProvider, IMessageBoxService messageBoxService, IMessenger messenger)
        {
            this.messageBoxService = messageBoxService;
            this.dbProvider = dbProvider;
            this.messenger = messenger;
        }

        public void Execute(int deviceId, string profileId)
        {
            string profileName = string.Empty;
            string hostname = string.Empty;
            // Only an initial value; it is replaced by the device's port before the dialog uses
            // it.
            int port = 8023;
            using (Db.Db context = dbProvider.GetDb())
            {
                var device = context.Devices
                    .Include(x => x.OfflineData)
                    .First(x => x.Id == deviceId);

                // First throws if no profile in the offline data has this GUID, so the id must
                // come from the device's current profile list.
                profileName = device.OfflineData.OfflineData.ProfilesInfo.First(x => x.Guid == profileId).Name;
                hostname = device.HostName;
                port = device.Port;
            }

            var result = this.messageBoxService.ShowMessage("Are you sure you want to delete the profile '" + profileName + "' on " + hostname + "?", string.Format("{0}:{1} - Delete Profile", hostname, port), MessageButton.YesNo, MessageIcon.Question, MessageResult.Yes);

            // Only an explicit No cancels; Yes is also the default result passed to ShowMessage.
            if (result == MessageResult.No)
            {
                return;
            }

            // A fresh context is opened because the first one was disposed before the dialog was
            // shown.
            using (Db.Db context = dbProvider.GetDb())
            {
                var device = context.Devices
                    .Include(x => x.OfflineData)
                    .First(x => x.Id == deviceId);

                var profilesInfos = device.OfflineData.OfflineData.ProfilesInfo;
                // Filtering removes every entry with that GUID; if none matches, the same profiles
                // are saved back unchanged.
                var newProfilesInfos = profilesInfos?.Where(p => p.Guid != profileId);
                device.OfflineData.OfflineData.ProfilesInfo = newProfilesInfos.ToArray();
                // IsDirty marks local edits that are not yet synchronized; DownloadSettingsCommand
                // asks for confirmation before overwriting dirty data.
                device.OfflineData.IsDirty = true;
                // Both the device and its offline data are marked for update, so the replaced
                // profile array is written by SaveChanges.
                context.Devices.Update(device);
                context.OfflineData.Update(device.OfflineData);

                context.SaveChanges();
            }

            this.messenger.Send(new DbDeviceChangedMessage(deviceId, DeviceChangeType.Changed));
        }
    }
}
