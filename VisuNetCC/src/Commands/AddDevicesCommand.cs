/*
 * Adds the given device communication items as device rows unless a row with the same host key and
 * port already exists. Execute picks a host key for each item and looks it up on its own context.
 * For each miss it calls InsertIntoDatabase, which builds the row through CreateDeviceModel and
 * GetDefaultCredentialModel and saves it on a second context. After each save, a
 * DbDeviceChangedMessage of type Added is sent with the new row's Id.
 */
using DevExpress.Mvvm;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Linq;
using VisuNetCC.Db;
using VisuNetCC.Db.Interfaces;
using VisuNetCC.Db.Messages;
using VisuNetCC.Db.Models;
using VisuNetCC.Infrastructure;
using VisuNetCC.Infrastructure.DataTypes;
using VisuNetCC.Views.RMDevices.DataTypes;
using VisuNetCC4.Shared.Services;

namespace VisuNetCC.Commands
{


    public class AddDevicesCommand
    {
        readonly IDbProvider dbProvider;
        readonly IMessenger messenger;

        public AddDevicesCommand(IMessenger messenger, IDbProvider dbProvider)
        {
            this.dbProvider = dbProvider;
            this.messenger = messenger;
        }

        /// <summary>
        /// A null list is logged and then rejected with ArgumentNullException. An empty list opens
        /// a context and adds nothing. useHostName chooses whether the key is HostName or
        /// IpAddress.
        /// </summary>
        public void Execute(List<RMDeviceCommunicationItem> devices, bool useHostName = true)
        {
            if (devices == null)
            {
                Log.Debug(this, "Argument was null. No device added.", null);
                throw new ArgumentNullException(nameof(devices), "Device argument is null");
            }

            using (var db = dbProvider.GetDb())
            {
                //insert
                foreach (var currentDevice in devices)
                {
                    string currentHostName = null;

                    if (useHostName)
                    {
                        currentHostName = currentDevice.HostName;
                    }
                    else
                    {
                        // When IpAddress is null, the host name becomes the key.
                        currentHostName = currentDevice?.IpAddress ?? currentDevice?.HostName;
                    }

                    // A row matches when its host name contains the key, has the key's length and
                    // shares the port. For key PC1, a stored PC1 matches but PC10 does not, since
                    // its length is 4.
                    if (db.Devices.Where(x => EF.Functions.Like(x.HostName, $"%{currentHostName}%") && x.HostName.Length == currentHostName.Length && x.Port == currentDevice.Port).ToList().Count <= 0)
                    {
                        // Each insert is saved before the next item is checked, so this query can
                        // find a repeat that comes later in the same list.
                        var newDeviceId = InsertIntoDatabase(currentDevice, useHostName);
                        messenger.Send(new DbDeviceChangedMessage(newDeviceId, DeviceChangeType.Added, false));
                    }
                }
            }
        }

        private int InsertIntoDatabase(RMDeviceCommunicationItem comDeviceItem, bool useHostName)
        {
            Log.Debug(this, $"Insert new device into database HostName:{comDeviceItem.HostName} Ip:{comDeviceItem.IpAddress} Port:{comDeviceItem.Port}", null);
            var dbModel = CreateDeviceModel(comDeviceItem, useHostName);
            using (var db = dbProvider.GetDb())
            {
                db.Devices.Add(dbModel);
                db.SaveChanges();
            }
            Log.Debug(this, $"Device {dbModel.Id} inserted.", null);
            return dbModel.Id;
        }

        private DeviceModel CreateDeviceModel(RMDeviceCommunicationItem comDeviceItem, bool useHostName)
        {
            string deviceHostName = null;
            if (useHostName)
            {
                deviceHostName = comDeviceItem.HostName;
            }
            else
            {
                deviceHostName = comDeviceItem?.IpAddress ?? comDeviceItem?.HostName;
            }

            // HostName stores the key the duplicate check used, while Name always takes the item's
            // HostName.
            var model = new DeviceModel
            {
                HostName = deviceHostName,
                Name = comDeviceItem.HostName,
                Port = comDeviceItem.Port,
                OfflineData = new DeviceOfflineModel(),
                OnlineData = new DeviceOnlineModel(),
                Status = ConnectionStatus.Offline,
                Credentials = GetDefaultCredentialModel(),
            };

            return model;
        }

        /// <summary>
        /// Every new device gets Windows authentication, the user name DeviceAdmin and the hash of
        /// an empty password.
        /// </summary>
        private CredentialModel GetDefaultCredentialModel()
        {
            return new CredentialModel()
            {
                AuthenticationMode = AuthenticationModeEnum.WindowsAuthentication,
                PasswordHash = PasswordHashingService.HashPassword(string.Empty),
                WindowsUserName = "DeviceAdmin"
            };
        }
    }
}
