/*
 * Verifies that a device meets the prerequisites selected in the constructor before a wizard does
 * its real work: the device is online, has synchronized configuration data, holds a CC license and
 * has no duplicated license. The device record is loaded with its offline data from the local
 * database, and the enabled checks then run in that fixed order. The first failing check logs its
 * reason, sends it to MessageCallback and ends the step with false. Any exception is likewise
 * turned into false.
 */
#region

using System;
using System.ServiceModel;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using VisuNetCC.Db.Interfaces;
using VisuNetCC.Db.Models;
using VisuNetCC.Infrastructure;
using VisuNetCC.Properties;
using VisuNetCC.ProfileDialogs.Services;
using VisuNetRMShell4ServiceClient.Interfaces;

#endregion

namespace VisuNetCC.Wizards.General.Steps
{
    public class PreCheckStep : ActionStep
    {
        private readonly bool checkIsOnline;
        private readonly bool checkHasOfflineData;
        private readonly bool checkCCLicense;
        private readonly bool checkDuplicatedLicense;

        /// <summary>
        /// Every check is on by default. For example, new PreCheckStep(checkIsOnline: false) skips
        /// only the online check and still runs the other three.
        /// </summary>
        public PreCheckStep(bool checkIsOnline = true, bool checkHasOfflineData = true, bool checkCCLicense = true, bool checkDuplicatedLicense = true)
        {
            this.checkIsOnline = checkIsOnline;
            this.checkHasOfflineData = checkHasOfflineData;
            this.checkCCLicense = checkCCLicense;
            this.checkDuplicatedLicense = checkDuplicatedLicense;
        }
        /// <inheritdoc />
        public override string Title => "Check Prerequisites";

        /// <inheritdoc />
        protected override async Task<bool> OnExecute(IRMShell4MaintenanceServiceClient channel,
            InstanceContext context, int deviceId)
        {
            try
            {
                MessageCallback("Check Prerequisites");

                var dbProvider = IoC.Instance.Get<IDbProvider>();
                var licenseChecker = IoC.Instance.Get<LicenseChecker>();
                DeviceModel? device = null;

                // The context is disposed right after the query, so the checks below work only on
                // the loaded record. FirstAsync throws when no device has this id, and the catch
                // below reports that as a failed check.
                using (var db = dbProvider.GetDb())
                    device = await db.Devices.Include(x => x.OfflineData)
                        .FirstAsync(x => x.Id == deviceId);

                //check is online
                if (checkIsOnline)
                {
                    if (device.Status != ConnectionStatus.Online)
                    {
                        Log.Error(this, "Device is offline, but it have to be online.");
                        MessageCallback("Device is offline, but it have to be online.");
                        return false;
                    }
                }

                //check has offline data (data synced)
                if (checkHasOfflineData)
                {
                    // Both a synchronization time and stored configuration data are required, so a
                    // device that has a sync time but no configuration data also fails.
                    if (!device.OfflineData.LastSynchronizationTime.HasValue || device.OfflineData.OfflineData == null)
                    {
                        Log.Error(this, "No device configuration found. Please download the configuration.");
                        MessageCallback("No device configuration found. Please download the configuration.");
                        return false;
                    }
                }

                if (checkCCLicense)
                {
                    // The license checks ask LicenseChecker by device id and do not use the loaded
                    // device record.
                    if (!licenseChecker.RmHasCCLicense(deviceId))
                    {
                        Log.Error(this, Strings.NoCCLicenseMessage);
                        MessageCallback(Strings.NoCCLicenseMessage);
                        return false;
                    }
                }

                if (checkDuplicatedLicense)
                {
                    if (licenseChecker.RMHasDuplicatedLicense(deviceId))
                    {
                        Log.Error(this, Strings.DuplicatedLicenseMessage);
                        MessageCallback(Strings.DuplicatedLicenseMessage);
                        return false;
                    }
                }

                return true;
            }
            catch (Exception exception)
            {
                // Any exception, including one from the database query or the license checker,
                // ends the step with false instead of propagating.
                Log.Error(this, "Check Prerequisites", exception);
                MessageCallback("Check Prerequisites. Exception: " + exception.Message);
                return false;
            }
        }

        /// <inheritdoc />
        public override Action<string> MessageCallback { get; set; }
    }
}
