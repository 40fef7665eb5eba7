/*
 * Loads and saves an app's settings XML from the device's offline data in the database. LoadDoc
 * finds the device by DeviceId and the app by ItemGuid, keeps that AppInformation and returns its
 * parsed SettingsXml. SaveDoc writes the edited name and document back into that same object. It
 * then replaces the matching entry in a fresh list, saves, and notifies listeners that the device
 * changed. SaveDoc relies on LoadDoc having run first.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using DevExpress.Mvvm;
using Microsoft.EntityFrameworkCore;
using VisuNetCC.Db;
using VisuNetCC.Db.Messages;
using VisuNetCC.Dialogs.Shared.Common;
using VisuNetCC.Dialogs.Shared.Exceptions;
using VisuNetCC.Infrastructure;
using VisuNetCC.Infrastructure.DataTypes;
using VisuNetCC.Views.RMDevices.DataTypes;
using VisuNetServiceContracts;

namespace VisuNetCC.Dialogs.App.Common
{
    public abstract class EditAppBaseViewModel : EditBaseViewModel
    {
        /// <summary>
        /// Dereferences app.ReferencedApp, so it must be set. The icon is read from the item each
        /// time IconSource is called.
        /// </summary>
        protected EditAppBaseViewModel(AppItem app, int deviceId) : base(deviceId, app.ReferencedApp.Guid, app.ReferencedApp.Name)
        {
            IconSource = () => app.Icon;
        }

        /// <summary>
        /// Set by LoadDoc and reused by SaveDoc.
        /// </summary>
        private AppInformation AppInformation;

        protected override XElement LoadDoc()
        {
            using (var db = dbProvider.GetDb())
            {
                // First throws InvalidOperationException when no device has DeviceId.
                var device = db.Devices
                    .Include(x => x.OfflineData)
                    .First(x => x.Id == DeviceId);

                // First throws when no app in the offline data has ItemGuid.
                AppInformation = device?.OfflineData?.OfflineData?.AppsInformation.First(x => x.Guid == ItemGuid);
            }

            if (AppInformation == null)
            {
                Log.Error(this, $"Could not load App: {ItemGuid} from device {DeviceId}.");
                throw new EditDialogException($"Could not load App: {ItemGuid} from device {DeviceId}.");
            }

            // Seeds ItemName from the stored app name.
            ItemName = AppInformation.Name;
            var doc = XElement.Parse(AppInformation.SettingsXml);
            return doc;
        }

        protected override void SaveDoc()
        {
            // Copies the edits into the object kept from LoadDoc before it is written to the
            // database.
            AppInformation.Name = ItemName;
            AppInformation.SettingsXml = Doc.ToString();

            using (var db = dbProvider.GetDb())
            {
                var device = db.Devices
                    .Include(x => x.OfflineData)
                    .First(x => x.Id == DeviceId);

                if (device == null)
                {
                    throw new EditDialogException("Could not get DB.");
                }

                // ToList makes a new list, which then replaces the AppsInformation property as a
                // whole.
                var appsInformation = device?.OfflineData?.OfflineData?.AppsInformation.ToList();
                if (appsInformation == null)
                {
                    throw new EditDialogException("Could not save app. No app was found inside the DB.");
                }

                // Finds the entry by Guid and swaps in the copy from GetDeepCopy at the same
                // position, keeping the app order.
                var index = appsInformation.IndexOf(appsInformation.First(x => x.Guid == ItemGuid));
                appsInformation[index] = AppInformation.GetDeepCopy();
                device.OfflineData.OfflineData.AppsInformation = appsInformation;

                // Marks both the device and its offline data as updated before saving.
                db.Devices.Update(device);
                db.OfflineData.Update(device.OfflineData);
                db.SaveChanges();
            }

            // Sent only after SaveChanges returns without throwing.
            messenger.Send(new DbDeviceChangedMessage(DeviceId, DeviceChangeType.Changed, false));
        }
    }
}
