/*
 * Uploads a chosen wallpaper image file to a device through WallpaperLogoService under its file
 * name and full path. An ImageItemDefault needs no transfer and succeeds at once. An item with a
 * null or empty name or path fails, with both values in the message. Exceptions inside the try
 * block are logged, reported and turned into false, except those whose InnerException is a
 * FaultException, which propagate.
 */
#region

using System;
using System.ServiceModel;
using System.Threading.Tasks;
using VisuNetCC.CommunicationServices;
using VisuNetCC.Infrastructure;
using VisuNetCC.Views.RMDevices.DataTypes;
using VisuNetRMShell4ServiceClient.Interfaces;

#endregion

namespace VisuNetCC.Wizards.General.Steps.WallpaperLogo
{
    public class TransferWallpaperFileStep : ActionStep
    {
        private readonly IImageItem imageItem;

        /// <inheritdoc />
        public override string Title => "Transfer Wallpaper";

        public override Action<string> MessageCallback { get; set; }

        /// <summary>
        ///     Create an instance of class <see
        ///     cref="TransferWallpaperFileStep" />
        ///     .
        /// </summary>
        /// <param name="imageItem">The image item of wallpaper</param>
        public TransferWallpaperFileStep(IImageItem imageItem)
        {
            this.imageItem = imageItem;
        }

        /// <inheritdoc />
        protected override async Task<bool> OnExecute(IRMShell4MaintenanceServiceClient channel,
            InstanceContext context, int deviceId)
        {
            // The service is resolved before the try block, so an exception while resolving it
            // leaves OnExecute with no message or log entry from this step.
            var service = IoC.Instance.Get<WallpaperLogoService>();
            try
            {
                MessageCallback("Transfer Wallpaper");

                if (imageItem is ImageItemDefault)
                {
                    return true;
                }

                // For example, a name of "wall.jpg" with a null path fails here and shows the name
                // with an empty path.
                if (string.IsNullOrEmpty(imageItem.FileName) || string.IsNullOrEmpty(imageItem.FullPath))
                {
                    MessageCallback("Missing infos of the Wallpaper. File Name: " + imageItem.FileName + ", File Path: " + imageItem.FullPath);
                    return false;
                }

                // Success is reported only after this awaited transfer completes without throwing.
                await service.TransferWallpaperFile(channel, context, deviceId, imageItem.FileName, imageItem.FullPath);
            }
            catch (Exception exception) when (!(exception.InnerException is FaultException))
            {
                Log.Warn(this, "Exception in TransferWallpaperFile()", exception);
                MessageCallback("Transfer Wallpaper failed. Exception: " + exception.Message);
                return false;
            }

            return true;
        }
    }
}
