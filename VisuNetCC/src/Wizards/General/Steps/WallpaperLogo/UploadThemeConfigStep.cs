/*
 * Applies a chosen wallpaper and logo to a device and then uploads the device's stored settings.
 * OnExecute first requires a CC license. It then records both selections in the device's offline
 * data in the local database, and only after that calls UploadOfflineData. The step succeeds only
 * when that call returns UploadResult.Success. SetSelectedThemeInsideDb saves the change and then
 * sends a DbDeviceChangedMessage through the messenger. Any exception inside the try block,
 * including a null selection or a missing device, is logged, reported through MessageCallback and
 * returned as false.
 */
#region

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
using VisuNetCC.Infrastructure.DataTypes;
using VisuNetCC.Interfaces;
using VisuNetCC.ProfileDialogs.Services;
using VisuNetCC.Views.RMDevices.DataTypes;
using VisuNetRMShell4ServiceClient.Interfaces;

#endregion

namespace VisuNetCC.Wizards.General.Steps.WallpaperLogo
{
    public class UploadThemeConfigStep : ActionStep
    {
        /// <summary>
        /// Nullable in the signature, but both must be set by the time OnExecute runs. A null one
        /// throws inside SetSelectedThemeInsideDb, and the step fails.
        /// </summary>
        private readonly IImageItem? selectedWallpaper;
        private readonly IImageItem? selectedLogo;

        /// <inheritdoc />
        public override string Title => "Upload";

        /// <summary>
        /// Creates a new instance of <see cref="UploadThemeConfigStep"/>
        /// </summary>
        /// <param name="selectedWallpaper">The wallpaper that should be used on the device</param>
        /// <param name="selectedLogo">The logo that should be used on the device</param>
        public UploadThemeConfigStep(IImageItem? selectedWallpaper, IImageItem? selectedLogo)
        {
            this.selectedWallpaper = selectedWallpaper;
            this.selectedLogo = selectedLogo;
        }

        /// <inheritdoc />
        protected override async Task<bool> OnExecute(IRMShell4MaintenanceServiceClient channel, InstanceContext context, int deviceId)
        {
            // Both services are resolved outside the try block, so a failure here propagates
            // instead of being reported as a failed upload.
            var licenseChecker = IoC.Instance.Get<LicenseChecker>();
            var uploadService = IoC.Instance.Get<IUploadService>();

            try
            {
                MessageCallback("Upload Settings");

                if (!licenseChecker.RmHasCCLicense(deviceId))
                {
                    Log.Warn(this, $"Upload Failed, Device has no valid CC license. {deviceId}");
                    MessageCallback("Upload Failed, Device has no valid CC license.");
                    return false;
                }

                //SetSelectedThemeInsideDb is left here, because the dialog might not be closed, and the upload might failed.
                await SetSelectedThemeInsideDb(deviceId);

                var result = await uploadService.UploadOfflineData(channel, deviceId);

                // Any other result fails the step, and its Message is both logged and shown to the
                // user.
                if (result.Result == UploadResult.Success)
                {
                    return true;
                }

                Log.Warn(this, "Upload Failed " + result.Message);
                MessageCallback("Upload Failed " + result.Message);
                return false;
            }
            catch (Exception exception)
            {
                Log.Error(this, "Upload Failed", exception);
                MessageCallback("Upload Failed. Exception: " + exception.Message);
                return false;
            }
        }

        public override Action<string> MessageCallback { get; set; }

        /// <summary>
        ///  The theme (wallpaper & logo) has to be selected inside the DB, when this property is set.
        ///  If it is not selected, the device will be reset to it's default wallpaper & logo.
        /// </summary>
        private async Task SetSelectedThemeInsideDb(int deviceId)
        {
            var dbProvider = IoC.Instance.Get<IDbProvider>();
            var messenger = IoC.Instance.Get<IMessenger>();

            if (selectedWallpaper == null)
            {
                throw new Exception("The selected Wallpaper is null.");
            }

            if (selectedLogo == null)
            {
                throw new Exception("The selected Logo is null.");
            }

            using (var db = dbProvider.GetDb())
            {
                // First throws when no device has this id. OfflineData is included because the
                // theme is read and written through it.
                var deviceModel = db.Devices.Include(x => x.OfflineData)
                    .First(x => x.Id == deviceId);

                // A file name is added to the available list only if it is absent, so repeated
                // runs add no duplicates. For example, with AvailableWallpapers ["a.png"] and
                // selection "b.png", the list becomes ["a.png", "b.png"] and SelectedWallpaper
                // becomes "b.png"; running again leaves the list unchanged.
                if (!deviceModel.OfflineData.OfflineData.Theme.AvailableWallpapers.Contains(selectedWallpaper.FileName))
                {
                    deviceModel.OfflineData.OfflineData.Theme.AvailableWallpapers.Add(selectedWallpaper.FileName);
                }

                if (!deviceModel.OfflineData.OfflineData.Theme.AvailableLogos.Contains(selectedLogo.FileName))
                {
                    deviceModel.OfflineData.OfflineData.Theme.AvailableLogos.Add(selectedLogo.FileName);
                }

                deviceModel.OfflineData.OfflineData.Theme.SelectedWallpaper = selectedWallpaper.FileName;
                deviceModel.OfflineData.OfflineData.Theme.SelectedLogo = selectedLogo.FileName;

                // The device and its offline data entity are both marked as updated before a
                // single SaveChangesAsync writes them.
                db.Devices.Update(deviceModel);
                db.OfflineData.Update(deviceModel.OfflineData);
                await db.SaveChangesAsync();
            }

            // Sent after the context is disposed, and only when saving did not throw.
            messenger.Send(new DbDeviceChangedMessage(deviceId, DeviceChangeType.Changed, false));
        }
    }
}
