/*
 * Transfers a chosen wallpaper image to the device through
 * WallpaperLogoService.TransferWallpaperFile as one wizard step. A default image item is never
 * sent and counts as success. An item without a file name or path fails before any service call.
 * Exceptions are logged and reported as failure. The exception is one that wraps a FaultException,
 * which is rethrown.
 */
using System;
using System.Threading.Tasks;
using VisuNetCC.CommunicationServices;
using VisuNetCC.Infrastructure;
using VisuNetRMShell4ServiceClient.Interfaces;
using VisuNetCC.Views.RMDevices.DataTypes;
using System.ServiceModel;
using VisuNetCC.Wizards.CustomControls;

namespace VisuNetCC.Wizards.General.Steps.WallpaperLogo
{
    public class TransferWallpaperFileStep : ActionStep
    {
        public override string Title => "Transfer Wallpaper";

        public override Action<string> MessageCallback { get; set; }

        private readonly IImageItem imageItem;

        public TransferWallpaperFileStep(IImageItem imageItem)
        {
            this.imageItem = imageItem;
        }

        protected override async Task<bool> OnExecute(IRMShell4MaintenanceServiceClient channel, InstanceContext context, int deviceId)
        {
            // Resolved outside the try, so an exception thrown by the container here skips this
            // step's handler and goes straight to the caller.
            var wallpaperLogoService = IoC.Instance.Get<WallpaperLogoService>();
            try
            {
                this.MessageCallback("Transfer Wallpaper");
                // An ImageItemDefault is never transferred; the step returns true without
                // contacting the device.
                if (this.imageItem is ImageItemDefault)
                {
                    return true;
                }

                // The transfer needs both the name and the full path. If either is null or empty
                // the step fails, and the message shows both values.
                if(string.IsNullOrEmpty(this.imageItem.FileName) || string.IsNullOrEmpty(this.imageItem.FullPath))
                {
                    this.MessageCallback("Missing infos of the Wallpaper. File Name: " + this.imageItem.FileName + ", File Path: " + this.imageItem.FullPath);
                    return false;
                }

                await wallpaperLogoService.TransferWallpaperFile(channel, context, deviceId, this.imageItem.FileName, this.imageItem.FullPath);
            }
            catch (Exception ex)
            {
                // Exceptions wrapping a FaultException are rethrown with `throw;`, keeping their
                // stack trace, for the caller to handle.
                if (ex.InnerException is FaultException)
                {
                    throw;
                }

                Log.Warn(this, "Exception in TransferWallpaperFile()", ex);
                this.MessageCallback("Transfer Wallpaper failed. Exception: " + ex.Message);
                return false;
            }

            return true;
        }
    }
}
