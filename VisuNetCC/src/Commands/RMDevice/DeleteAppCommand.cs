/*
 * Deletes one app entry from a device's stored offline data after the user confirms it in a Yes/No
 * message box. The device is read twice in separate contexts: once for the names shown in the
 * prompt, and once after confirmation to remove the app, mark the offline data dirty and save. A
 * DbDeviceChangedMessage is sent only after the save completes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.Mvvm;
using Microsoft.EntityFrameworkCore;
using VisuNetCC.Db;
using VisuNetCC.Db.Interfaces;
using VisuNetCC.Db.Messages;
using VisuNetCC.Infrastructure.DataTypes;
using VisuNetServiceContracts;

namespace VisuNetCC.Commands.RMDevice
{
    public class DeleteAppCommand
    {
        #region Fields

        private readonly IMessageBoxService messageBoxService;
        private readonly IDbProvider dbProvider;
        private readonly IMessenger messenger;

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="DeleteAppCommand"/> class.
        /// </summary>
        /// <param name="dbProvider">Dependency injected <see cref="IDbProvider"/> interface.</param>
        /// <param name="messageBoxService">Dependency injected <see cref="IMessageBoxService"/> interface.</param>
        /// <param name="messenger">Dependency injected <see cref="IMessenger"/> interface.</param>
        public DeleteAppCommand(IDbProvider dbProvider, IMessageBoxService messageBoxService, IMessenger messenger)
        {
            this.messageBoxService = messageBoxService;
            this.dbProvider = dbProvider;
            this.messenger = messenger;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Execute the command.
        /// Displays a message box that asks the user for confirmation.
        /// </summary>
        /// <param name="deviceId">ID of the device in the database.</param>
        /// <param name="appId">Instance id of the app to delete.</param>
        /// <exception cref="ArgumentNullException"></exception>
        public void Execute(int deviceId, string appId)
        {
            // An empty id is rejected as well as null, both with ArgumentNullException.
            if (string.IsNullOrEmpty(appId))
            {
                throw new ArgumentNullException(nameof(appId), "The App ID is null or empty.");
            }

            string appName = string.Empty;
            string hostName = string.Empty;
            // 8023 is only an initial value; a successful read always overwrites it, and a failed
            // read throws before it is used.
            int port = 8023;

            using (var db = this.dbProvider.GetDb())
            {
                // First throws when the device id or the app Guid has no match, so an unknown app
                // fails before the prompt appears.
                var device = db.Devices.Include(x => x.OfflineData).First(x => x.Id == deviceId);
                appName = device.OfflineData.OfflineData.AppsInformation.First(x => x.Guid == appId).Name;
                hostName = device.HostName;
                port = device.Port;
            }

            var confirmationResult = this.messageBoxService.ShowMessage(
                "Are you sure you want to delete the app '" + appName + "' on " + hostName + "?",
                $"{hostName}:{port} - Delete App",
                MessageButton.YesNo,
                MessageIcon.Question,
                MessageResult.Yes);

            // Only an explicit No cancels; any other result goes on to the deletion.
            if (confirmationResult == MessageResult.No)
            {
                return;
            }

            using (var db = this.dbProvider.GetDb())
            {
                // The first context is already disposed, so the device is loaded again to be
                // tracked by this one.
                var device = db.Devices.Include(x => x.OfflineData).First(x => x.Id == deviceId);
                List<AppInformation> appsInformation = device.OfflineData.OfflineData.AppsInformation;
                // Every entry with a matching Guid is dropped; for example apps with Guids a, b, a
                // and appId a leave a list holding only b.
                var newApps = appsInformation?.Where(p => p.Guid != appId);
                device.OfflineData.OfflineData.AppsInformation = newApps.ToList();
                // DownloadSettingsCommand asks for confirmation before overwriting offline data
                // flagged dirty this way.
                device.OfflineData.IsDirty = true;

                // Both the device and its offline data row are marked for update before the single
                // SaveChanges writes them.
                db.Devices.Update(device);
                db.OfflineData.Update(device.OfflineData);
                db.SaveChanges();
            }

            this.messenger.Send(new DbDeviceChangedMessage(deviceId, DeviceChangeType.Changed));
        }

        #endregion
    }
}
