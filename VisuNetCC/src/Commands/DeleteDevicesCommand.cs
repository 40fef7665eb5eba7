/*
 * Deletes devices from the database after the user confirms a warning message box that states how
 * many devices are affected. For each listed device, every license is unassigned first. Then the
 * device row, its online data and its offline data are removed, each saved with its own
 * SaveChanges. Finally a DbDeviceChangedMessage of type Deleted is sent.
 */
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.Mvvm;
using VisuNetCC.Db.Interfaces;
using VisuNetCC.Db.Messages;
using VisuNetCC.Db.Models;
using VisuNetCC.Infrastructure.DataTypes;
using VisuNetCC.Infrastructure.Interfaces;
using VisuNetCC.Properties;


namespace VisuNetCC.Commands
{
    /// <summary>
    /// Provides a service for deleting devices from the database.
    /// </summary>
    public class DeleteDevicesCommand
    {
        private readonly IMessageBoxService messageBoxService;
        private readonly IMessenger messenger;
        private readonly IDbProvider dbProvider;
        private readonly ILicenseService licenseService;

        private string MessageBoxTextFormatString => Strings.DeleteDevices_Confirm_Message;
        private string MessageBoxCaption => Strings.DeleteDevices_Confirm_Title;

        public DeleteDevicesCommand(
            IMessageBoxService messageBoxService, 
            IMessenger messenger, 
            IDbProvider dbProvider,
            ILicenseService licenseService)
        {
            this.messageBoxService = messageBoxService;
            this.messenger = messenger;
            this.dbProvider = dbProvider;
            this.licenseService = licenseService;
        }


        public void Execute(IList<int> deviceIds)
        {
            // A null or empty list throws before any dialog is shown; an empty list is treated the
            // same as null.
            if (deviceIds == null || deviceIds.Count == 0)
            {
                throw new ArgumentNullException("The device id list is null or empty.");
            }
            // The device count is the single format argument, so with three ids the confirmation
            // text is built from 3.
            string msgBoxText = string.Format(MessageBoxTextFormatString, deviceIds.Count);
            MessageResult res = messageBoxService.ShowMessage(msgBoxText, MessageBoxCaption, MessageButton.OKCancel, MessageIcon.Warning);
            if (res == MessageResult.OK)
            {
                // Any result other than OK, including Cancel, leaves the database untouched.
                DeleteDevices(deviceIds);
            }
        }

        private void DeleteDevices(IList<int> deviceIds)
        {
            // Licenses are unassigned for every id before any device row is removed.
            foreach (var deviceId in deviceIds)
            {
                licenseService.UnassignAllLicenseOfADevice(deviceId);
            }

            using (var db = dbProvider.GetDb())
            {
                foreach (int currentDeviceId in deviceIds)
                {
                    // First throws if an id has no matching device; since each device is saved
                    // separately, devices handled earlier in the loop stay deleted.
                    DeviceModel deviceModel = db.Devices
                        .Include(x => x.OnlineData)
                        .Include(x => x.OfflineData)
                        .First(x => x.Id == currentDeviceId);

                    db.Devices.Remove(deviceModel);
                    db.SaveChanges();

                    // OnlineData and OfflineData were loaded by the Include calls above and are
                    // read without a null check, so each device must have both; their rows are
                    // removed in fresh contexts after the device itself is saved.
                    this.DeleteOnlineData(deviceModel.OnlineData.Id);
                    this.DeleteOfflineData(deviceModel.OfflineData.Id);

                    messenger.Send(new DbDeviceChangedMessage(currentDeviceId, DeviceChangeType.Deleted, false));
                }
            }
        }

        private void DeleteOnlineData(int onlineDataId)
        {
            using (var db = dbProvider.GetDb())
            {
                var onlineData = db.OnlineData.Find(onlineDataId);
                if (onlineData != null)
                {
                    db.OnlineData.Remove(onlineData);
                    db.SaveChanges();
                }
            }
        }

        private void DeleteOfflineData(int offlineDataId)
        {
            using (var db = dbProvider.GetDb())
            {
                var offlineData = db.OfflineData.Find(offlineDataId);
                if (offlineData != null)
                {
                    db.OfflineData.Remove(offlineData);
                    db.SaveChanges();
                }
            }
        }
    }
}
