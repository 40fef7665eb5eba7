/*
 * Checks a device's state before a wizard goes on to change it. It loads the device and its
 * offline data from the database, then runs up to four checks, each switched on by a constructor
 * flag. The checks run in a fixed order: online status, stored configuration, CC license,
 * duplicated license. The first check that fails logs an error, reports through MessageCallback
 * and returns false. Any exception, including a device id with no matching row, also ends in
 * false.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using VisuNetCC.Db.Interfaces;
using VisuNetCC.Db.Models;
using VisuNetCC.Infrastructure;
using VisuNetCC.ProfileDialogs.Services;
using VisuNetRMShell4ServiceClient.Interfaces;
using System.ServiceModel;
using VisuNetCC.Wizards.CustomControls;

namespace VisuNetCC.Wizards.General.Steps
{
    public class PreCheckStep : ActionStep
    {
        public override string Title => "Check Prerequisites";

        /// <summary>
        /// All four flags default to true, so new PreCheckStep() runs every check. For example, new
        /// PreCheckStep(checkIsOnline: false) runs only the other three.
        /// </summary>
        private readonly bool checkIsOnline;

        private readonly bool checkHasOfflineData;

        private readonly bool checkCCLicense;

        private readonly bool checkDuplicatedLicense;

        public override Action<string> MessageCallback { get; set; }

        public PreCheckStep(bool checkIsOnline = true, bool checkHasOfflineData = true, bool checkCCLicense = true, bool checkDuplicatedLicense = true)
        {
            this.checkIsOnline = checkIsOnline;
            this.checkHasOfflineData = checkHasOfflineData;
            this.checkCCLicense = checkCCLicense;
            this.checkDuplicatedLicense = checkDuplicatedLicense;
        }

        protected override async Task<bool> OnExecute(IRMShell4MaintenanceServiceClient channel, InstanceContext context, int deviceId)
        {
            try
            {
                this.MessageCallback("Check Prerequisites");

                var _dbProvider = IoC.Instance.Get<IDbProvider>();
                var _licenseChecker = IoC.Instance.Get<LicenseChecker>();

                DeviceModel device;
                // The context is disposed before the checks run, so OfflineData has to be loaded
                // eagerly with Include here. FirstAsync throws when no device has this id, and the
                // catch below reports that as a failure.
                using (var db = _dbProvider.GetDb())
                {
                    device = await db.Devices.Include(x => x.OfflineData).FirstAsync(x => x.Id == deviceId);
                }

                if (this.checkIsOnline && device.Status != ConnectionStatus.Online)
                {
                    Log.Error(this, "Device is offline, but it have to be online.", null);
                    this.MessageCallback("Device is offline, but it have to be online.");
                    return false;
                }

                if (this.checkHasOfflineData)
                {
                    // A configuration counts as present only when both the sync time and the data
                    // are set. If OfflineData itself is null, this line throws and the step fails
                    // through the catch, showing the exception text.
                    if (device.OfflineData.LastSynchronizationTime == null || device.OfflineData.OfflineData == null)
                    {
                        Log.Error(this, "No device configuration found. Please download the configuration.", null);
                        this.MessageCallback("No device configuration found. Please download the configuration.");
                        return false;
                    }
                }

                if (this.checkCCLicense && !_licenseChecker.RmHasCCLicense(deviceId))
                {
                    Log.Error(this, Properties.Strings.NoCCLicenseMessage, null);
                    this.MessageCallback(Properties.Strings.NoCCLicenseMessage);
                    return false;
                }

                // Runs after the license check, so a device with no license is reported as
                // unlicensed rather than as duplicated.
                if (this.checkDuplicatedLicense && _licenseChecker.RMHasDuplicatedLicense(deviceId))
                {
                    Log.Error(this, Properties.Strings.DuplicatedLicenseMessage, null);
                    this.MessageCallback(Properties.Strings.DuplicatedLicenseMessage);
                    return false;
                }

                return true;
            }
            catch (Exception ex)
            {
                Log.Error(this, "Check Prerequisites", ex);
                this.MessageCallback("Check Prerequisites. Exception: " + ex.Message);
                return false;
            }
        }
    }
}
