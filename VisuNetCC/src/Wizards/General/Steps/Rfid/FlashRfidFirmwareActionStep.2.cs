/*
 * Flashes an RFID configuration file to the device through IRfidService.FlashConfig, after
 * checking that the file exists on disk. The step's result is whatever FlashConfig returns.
 * Exceptions are logged and reported as failures. The exception is one whose inner exception is a
 * FaultException; the filter skips those and lets them reach the caller.
 */
using System;
using System.IO;
using System.ServiceModel;
using System.Threading.Tasks;
using VisuNetCC.CommunicationServices.Interfaces;
using VisuNetCC.Infrastructure;
using VisuNetRMShell4ServiceClient.Interfaces;
using VisuNetCC;
using VisuNetCC.Wizards.CustomControls;

namespace VisuNetCC.Wizards.General.Steps.Rfid
{
    public class FlashRfidFirmwareActionStep : ActionStep
    {
        public override string Title { get; } = "Flash Firmware";

        public override Action<string> MessageCallback { get; set; }

        private readonly FileInfo fileInfo;

        public FlashRfidFirmwareActionStep(FileInfo fileInfo)
        {
            this.fileInfo = fileInfo;
        }

        protected override async Task<bool> OnExecute(IRMShell4MaintenanceServiceClient channel, InstanceContext context, int deviceId)
        {
            var rfidService = IoC.Instance.Get<IRfidService>();
            // Built before the try so that the existence check and the FileNotFoundException
            // handler show the same text. It reads fileInfo, so a null file throws here, outside
            // the handlers.
            var configFileNotFoundMessage = "Configuration file not found. File Name: " + this.fileInfo.Name + ", File Path: " + this.fileInfo.DirectoryName;

            try
            {
                this.MessageCallback("Flash RFID Configuration");

                // Checked before the service call, so a missing file is reported by name and
                // folder instead of surfacing as an exception.
                if (!this.fileInfo.Exists)
                {
                    this.MessageCallback(configFileNotFoundMessage);
                    return false;
                }

                return await rfidService.FlashConfig(channel, deviceId, this.fileInfo);
            }
            catch (Exception ex) when (!(ex.InnerException is FaultException))
            {
                Log.Warn(this, "Exception in FlashRfidFirmwareActionStep()", ex);
                this.MessageCallback("Flashing Rfid Configuration failed. Exception: " + ex.Message);
                return false;
            }
            catch (FileNotFoundException ex)
            {
                Log.Warn(this, "FileNotFoundException in FlashRfidFirmwareActionStep()", ex);
                this.MessageCallback(configFileNotFoundMessage);
                return false;
            }
        }
    }
}
