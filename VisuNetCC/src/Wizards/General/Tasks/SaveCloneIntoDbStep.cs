/*
 * Writes a cloned device configuration into the database for one target device. The step loads the
 * stored device with its offline data, online data and credentials, and copies the scalar values
 * of the prepared clone copy onto the device and its offline data. It then saves, announces the
 * change and rescans licenses. Channel and context are not used. Any exception is logged, reported
 * through MessageCallback and turned into a false result, which ActionStep.Execute records as
 * Failed.
 */
using CsvHelper.Configuration.Attributes;
using System;
using System.Linq;
using System.ServiceModel;
using System.Threading.Tasks;
using DevExpress.Mvvm;
using Microsoft.EntityFrameworkCore;
using VisuNetCC.Db;
using VisuNetCC.Db.Interfaces;
using VisuNetCC.Db.Messages;
using VisuNetCC.Db.Models;
using VisuNetCC.Infrastructure;
using VisuNetCC.Infrastructure.Interfaces;
using VisuNetCC.Wizards.CloneDevice.Model;
using VisuNetCC.Wizards.General.Steps;
using VisuNetServiceContracts;

// Using namespace for the declration of the enum "DeviceChangeType"
using VisuNetCC.Infrastructure.DataTypes;
using VisuNetCC.DataTypes.DeviceItems;



namespace VisuNetCC.Wizards.General.Tasks
{
    public class SaveCloneIntoDbStep : ActionStep
    {
        private readonly CloneDeviceModel cloneDeviceModel;

        #region implement abstract members        
        public override Action<string> MessageCallback { get; set; }
        public override string Title { get; } = "Save cloned device";


        public SaveCloneIntoDbStep(CloneDeviceModel cloneDeviceModel)
        {
            this.cloneDeviceModel = cloneDeviceModel;
        }
        
        protected override async Task<bool> OnExecute(VisuNetRMShell4ServiceClient.Interfaces.IRMShell4MaintenanceServiceClient channel, InstanceContext context, int deviceId)
        {
            var dbProvider = IoC.Instance.Get<IDbProvider>();
            var messenger = IoC.Instance.Get<IMessenger>();
            var licenseService = IoC.Instance.Get<ILicenseService>();

            MessageCallback($"Saving clone data into the database.");

            try
            {
                using (var db = dbProvider.GetDb())
                {
                    var firstDevice = await db.Devices
                        .Include(x => x.OfflineData)
                        .Include(x => x.OnlineData)
                        .Include(x => x.Credentials)
                        .FirstAsync(x => x.Id == deviceId);

                    // The clone entry must exist for this device id; First throws otherwise, and
                    // the catch returns false.
                    var cloneCopyDevice = cloneDeviceModel.SelectedDevicesForCloningNewConfig
                        .First(x => x.DeviceId == deviceId).CloneCopyDevice;
                    
                    // The clone's key values are overwritten with the stored ones before
                    // SetValues, so copying values does not change the keys of the tracked
                    // entities. This modifies the object held by cloneDeviceModel.
                    cloneCopyDevice.Id = firstDevice.Id;
                    cloneCopyDevice.OfflineData.Id = firstDevice.OfflineData.Id;
                    
                    db.Entry(firstDevice).CurrentValues.SetValues(cloneCopyDevice);
                    db.Entry(firstDevice.OfflineData).CurrentValues.SetValues(cloneCopyDevice.OfflineData);
                    db.Devices.Update(firstDevice);
                    db.OfflineData.Update(firstDevice.OfflineData);
                    // Credentials take no values from the clone; they are only marked as updated.
                    db.Credentials.Update(firstDevice.Credentials);

                    await db.SaveChangesAsync();
                }

                // Sent only after SaveChangesAsync has completed, so listeners that reload the
                // device see the saved data.
                messenger.Send(new DbDeviceChangedMessage(deviceId, DeviceChangeType.Changed));

                licenseService.ScanForNewLicensesOnDevice(deviceId);
                
                return true;
            }
            catch (Exception ex)
            {
                Log.Error(this, $"Could not save device clone with the id: {deviceId}", ex);
                MessageCallback("Error on saving the cloned data into the database.");

                return false;
            }
        }
        #endregion
    }
}
