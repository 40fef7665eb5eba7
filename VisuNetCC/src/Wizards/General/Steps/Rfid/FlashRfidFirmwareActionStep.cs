/*
 * Flashes a configuration file onto a device's RFID antenna through IRfidService and returns the
 * service's boolean answer as the step result. A missing local file is reported through
 * MessageCallback and fails the step before any call to the device. Other exceptions are logged,
 * reported and turned into false, except those whose InnerException is a FaultException, which
 * propagate.
 */
#region

using System;
using System.IO;
using System.ServiceModel;
using System.Threading.Tasks;
using VisuNetCC.CommunicationServices.Interfaces;
using VisuNetCC.Infrastructure;
using VisuNetRMShell4ServiceClient.Interfaces;

#endregion

namespace VisuNetCC.Wizards.General.Steps.Rfid
{
    /// <summary>
    ///     <see cref="ActionStep" /> to execute flashing firmware of the device RFID-Antenna.
    /// </summary>
    public class FlashRfidFirmwareActionStep : ActionStep
    {
        private readonly FileInfo fileInfo;

        /// <inheritdoc />
        public override string Title { get; } = "Flash Firmware";

        public FlashRfidFirmwareActionStep(FileInfo fileInfo)
        {
            this.fileInfo = fileInfo;
        }

        /// <inheritdoc />
        public override Action<string> MessageCallback { get; set; }

        /// <inheritdoc />
        protected override async Task<bool> OnExecute(IRMShell4MaintenanceServiceClient channel, InstanceContext context, int deviceId)
        {
            var service = IoC.Instance.Get<IRfidService>();
            // Built before the try block so that the existence check and the FileNotFoundException
            // handler show the same text, naming the file and its directory.
            var configFileNotFoundMessage = $"Configuration file not found. File Name: {fileInfo.Name}, File Path: {fileInfo.DirectoryName}";

            try
            {
                MessageCallback("Flash RFID Configuration");
                
                if(!fileInfo.Exists)
                {
                    MessageCallback(configFileNotFoundMessage);
                    return false;
                }
                
                // The service's result is passed through unchanged, so a false from the device
                // fails the step without any extra message here.
                var flashResponse = await service.FlashConfig(channel, deviceId, fileInfo);
                return flashResponse;
            }
            catch (Exception exception) when (!(exception.InnerException is FaultException))
            {
                Log.Warn(this, $"Exception in {nameof(FlashRfidFirmwareActionStep)}()", exception);

                MessageCallback(
                    $"Flashing Rfid Configuration failed. Exception: {exception.Message}");
                return false;
            }
            catch (FileNotFoundException exception)
            {
                // The filter of the handler above is tried first, so this handler only receives a
                // FileNotFoundException whose InnerException is a FaultException.
                Log.Warn(this, $"FileNotFoundException in {nameof(FlashRfidFirmwareActionStep)}()", exception);
                MessageCallback(configFileNotFoundMessage);
                return false;
            }
        }
    }
}
