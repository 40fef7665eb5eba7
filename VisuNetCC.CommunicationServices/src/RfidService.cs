/*
 * Flashes an RFID configuration onto a device and lists the default configuration files.
 * FlashConfig checks its inputs, uploads the file to the device's RFID path through the
 * file-upload service client, then asks the maintenance channel to flash it by file name.
 * GetDefaultRfidConfigFiles reads the Firmware folder beside the executable.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using VisuNetCC.CommunicationServices.Interfaces;
using VisuNetCC.Infrastructure;
using VisuNetCC.Infrastructure.Services;
using VisuNetCC.Models.Interfaces;
using VisuNetCC.ServiceClient;
using VisuNetRMShell4ServiceClient.Interfaces;
using VisuNetServiceContracts;

namespace VisuNetCC.CommunicationServices
{
    public class RfidService : IRfidService
    {
        /// <summary>
        /// Returns the channel's flash result; the upload has to finish before the flash request is
        /// sent.
        /// </summary>
        public virtual async Task<bool> FlashConfig(IRMShell4MaintenanceServiceClient channel, int deviceId, FileInfo fileInfo)
        {
            if (channel == null)
            {
                throw new ArgumentNullException(nameof(channel));
            }

            // A missing file and a null FileInfo both end here; with null, the message text has an
            // empty name.
            if (fileInfo == null || !fileInfo.Exists)
            {
                throw new FileNotFoundException("File " + fileInfo?.FullName + " not found.");
            }

            await UploadConfigFile(deviceId, fileInfo);
            // Only the bare file name is sent, because the upload above placed the file under the
            // device's RFID path.
            return await channel.FlashRfidFirmwareAsync(fileInfo.Name);
        }

        protected virtual async Task UploadConfigFile(int deviceId, FileInfo fileInfo)
        {
            Log.Debug(this, $"Transferring config file {fileInfo.FullName} to {deviceId}");

            // Unlike the firmware upload, the timeout comes from the configured connection timeout
            // in seconds.
            await VisuNetCCClient.UsingFileUploadServiceClientAsync(deviceId,
                TimeSpan.FromSeconds(VisuNetCCSettingsService.Instance.ConnectionTimeout),
                async client =>
                {
                    using (var filestream =
                        File.Open(fileInfo.FullName, FileMode.Open, FileAccess.Read, FileShare.Read))
                    {
                        var credentialService = IoC.Instance.Get<ICredentialExtractionService>();
                        var fileUploadMessage = new FileUploadMessage()
                        {
                            Filename = fileInfo.Name,
                            PasswordHash = credentialService.GetPassword(deviceId),
                            User = credentialService.GetUserName(deviceId),
                            Path = (int)PathTypeEnum.Rfid,
                            Append = false,
                            DataStream = filestream
                        };
                        await client.UploadFileAsync(fileUploadMessage);
                    }
                });
        }

        public IEnumerable<string> GetDefaultRfidConfigFiles()
        {
            var folder = Path.Combine(HelperFunctions.GetExecutionFolder(), "Firmware");
            if (!Directory.Exists(folder))
            {
                Log.Info(this, $"Rfid Firmware directory {folder} did not exist.");
                return Enumerable.Empty<string>();
            }

            // Matches the extension case-insensitively, so A.BIX is included; only top-level files
            // are listed, as full paths, and filtering runs lazily on enumeration.
            return Directory.GetFiles(folder).Where(s => string.Equals(Path.GetExtension(s), ".bix", StringComparison.OrdinalIgnoreCase));
        }
    }
}
