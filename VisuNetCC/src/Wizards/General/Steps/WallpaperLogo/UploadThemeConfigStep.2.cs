/*
 * Saves the wallpaper and logo picked in the wizard as the device's theme in its stored offline
 * data, then uploads that offline data to the device. OnExecute first requires a CC license, then
 * calls SetSelectedThemeInsideDb, and only after that calls UploadOfflineData. The order matters
 * because the upload is given only the device id, so the new theme must already be saved.
 * SetSelectedThemeInsideDb throws on a missing selection. Every exception from either method ends
 * in a logged failure and false.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using DevExpress.Mvvm;
using Microsoft.EntityFrameworkCore;
using VisuNetCC.Db.Interfaces;
using VisuNetCC.Db.Messages;
using VisuNetCC.Db.Models;
using VisuNetCC.Infrastructure;
using VisuNetCC.Infrastructure.DataTypes;
using VisuNetCC.Interfaces;
using VisuNetCC.ProfileDialogs.Services;
using VisuNetCC.Views.RMDevices.DataTypes;
using VisuNetRMShell4ServiceClient.Interfaces;
using System.ServiceModel;
using VisuNetCC.Wizards.CustomControls;

namespace VisuNetCC.Wizards.General.Steps.WallpaperLogo
{
    public class UploadThemeConfigStep : ActionStep
    {
        public override string Title => "Upload";

        public override Action<string> MessageCallback { get; set; }

        /// <summary>
        /// Both selections must be non-null by the time the step runs; SetSelectedThemeInsideDb
        /// throws otherwise.
        /// </summary>
        private readonly IImageItem selectedWallpaper;

        private readonly IImageItem selectedLogo;

        public UploadThemeConfigStep(IImageItem selectedWallpaper, IImageItem selectedLogo)
        {
            this.selectedWallpaper = selectedWallpaper;
            this.selectedLogo = selectedLogo;
        }

        protected override async Task<bool> OnExecute(IRMShell4MaintenanceServiceClient channel, InstanceContext context, int deviceId)
        {
            var licenseChecker = IoC.Instance.Get<LicenseChecker>();
            var uploadService = IoC.Instance.Get<IUploadService>();
            try
            {
                this.MessageCallback("Upload Settings");

                // Checked before the database is touched, so an unlicensed device's stored theme
                // stays unchanged.
                if (!licenseChecker.RmHasCCLicense(deviceId))
                {
                    Log.Warn(this, "Upload Failed, Device has no valid CC license. " + deviceId);
                    this.MessageCallback("Upload Failed, Device has no valid CC license.");
                    return false;
                }

                // Must finish before the upload below, which reads the device's offline data using
                // only deviceId.
                await this.SetSelectedThemeInsideDb(deviceId);

                var result = await uploadService.UploadOfflineData(channel, deviceId);
                if (result.Result == UploadResult.Success)
                {
                    return true;
                }
                else
                {
                    Log.Warn(this, "Upload Failed " + result.Message);
                    this.MessageCallback("Upload Failed " + result.Message);
                    return false;
                }
            }
            catch (Exception ex)
            {
                Log.Error(this, "Upload Failed", ex);
                this.MessageCallback("Upload Failed. Exception: " + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Adds each chosen file name to the theme's list of available files when it is not already
        /// there, marks it as selected, saves, and then announces the change. For example,
        /// AvailableWallpapers [a.png] with b.png chosen becomes [a.png, b.png] with
        /// SelectedWallpaper b.png. Choosing a.png again leaves the list as it is.
        /// </summary>
        private async Task SetSelectedThemeInsideDb(int deviceId)
        {
            var dbProvider = IoC.Instance.Get<IDbProvider>();
            var messenger = IoC.Instance.Get<IMessenger>();
            if (this.selectedWallpaper == null)
            {
                // Thrown as a plain Exception; the catch in OnExecute turns it into "Upload
                // Failed. Exception: The selected Wallpaper is null." and a false result.
                throw new Exception("The selected Wallpaper is null.");
            }

            if (this.selectedLogo == null)
            {
                throw new Exception("The selected Logo is null.");
            }

            using (var db = dbProvider.GetDb())
            {
                // First throws when no device has this id. OfflineData is included because every
                // theme change below goes through it.
                var deviceModel = db.Devices.Include(x => x.OfflineData).First(x => x.Id == deviceId);

                // The Contains test keeps each file name in the list only once, however often the
                // same image is chosen.
                if (!deviceModel.OfflineData.OfflineData.Theme.AvailableWallpapers.Contains(this.selectedWallpaper.FileName))
                {
                    deviceModel.OfflineData.OfflineData.Theme.AvailableWallpapers.Add(this.selectedWallpaper.FileName);
                }

                if (!deviceModel.OfflineData.OfflineData.Theme.AvailableLogos.Contains(this.selectedLogo.FileName))
                {
                    deviceModel.OfflineData.OfflineData.Theme.AvailableLogos.Add(this.selectedLogo.FileName);
                }

                deviceModel.OfflineData.OfflineData.Theme.SelectedWallpaper = this.selectedWallpaper.FileName;
                deviceModel.OfflineData.OfflineData.Theme.SelectedLogo = this.selectedLogo.FileName;

                // Both entities are marked as updated so that SaveChangesAsync writes the changed
                // theme held inside the device's OfflineData entity.
                db.Devices.Update(deviceModel);
                db.OfflineData.Update(deviceModel.OfflineData);
                await db.SaveChangesAsync();
            }

            // Sent only after the save has completed and the context is disposed, so any listener
            // that reloads the device sees the new theme.
            messenger.Send(new DbDeviceChangedMessage(deviceId, DeviceChangeType.Changed, false));
        }
    }
}
