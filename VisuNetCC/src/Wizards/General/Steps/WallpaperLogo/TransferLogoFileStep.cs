/*
 * Uploads a chosen logo image file to a device through WallpaperLogoService, using the image
 * item's file name and full path. An ImageItemDefault needs no transfer and counts as success at
 * once. An item missing its name or path fails the step, with both values shown. Exceptions are
 * logged, reported through MessageCallback and turned into false, except those whose
 * InnerException is a FaultException, which propagate.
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
    public class TransferLogoFileStep : ActionStep
    {
        private readonly IImageItem imageItem;

        /// <inheritdoc />
        public override string Title => "Transfer Logo";

        public override Action<string> MessageCallback { get; set; }

        /// <summary>
        ///     Create an instance of class <see
        ///     cref="TransferLogoFileStep" />
        ///     .
        /// </summary>
        /// <param name="imageItem">The image item of logo, which should be uploaded to the device.</param>
        public TransferLogoFileStep(IImageItem imageItem)
        {
            this.imageItem = imageItem;
        }

        /// <inheritdoc />
        protected override async Task<bool> OnExecute(IRMShell4MaintenanceServiceClient channel,
            InstanceContext context, int deviceId)
        {
            try
            {
                MessageCallback("Transfer Logo File");

                // For an ImageItemDefault nothing is sent to the device, and the step still
                // succeeds.
                if (imageItem is ImageItemDefault)
                {
                    return true;
                }

                // A null or empty value in either field stops the step. For example, a name of
                // "logo.png" with an empty path gives "Missing infos of the Logo. File Name:
                // logo.png, File Path: ".
                if (string.IsNullOrEmpty(imageItem.FileName) || string.IsNullOrEmpty(imageItem.FullPath))
                {
                    MessageCallback("Missing infos of the Logo. File Name: " + imageItem.FileName + ", File Path: " + imageItem.FullPath);
                    return false;
                }

                // Resolved inside the try block, so a failure to get the service is reported like
                // any other exception.
                var service = IoC.Instance.Get<WallpaperLogoService>();
                await service.TransferLogoFile(channel, context, deviceId, imageItem.FileName, imageItem.FullPath);
            }
            catch (Exception exception) when (!(exception.InnerException is FaultException))
            {
                Log.Warn(this, "Exception in TransferLogoFile()", exception);
                MessageCallback("Transfer Logo File failed. Exception: " + exception.Message);
                return false;
            }

            return true;
        }
    }
}
