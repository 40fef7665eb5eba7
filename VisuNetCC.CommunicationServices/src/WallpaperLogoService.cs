/*
 * Uploads a local image to a device as either its wallpaper or its logo. Both public methods hand
 * their arguments to one private routine and differ only in the path type they pass. That routine
 * opens a file-upload client for the device with the configured connection timeout. It then
 * streams the file from disk together with the user name and password hash the credential service
 * holds for that device.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.ServiceModel;
using System.Threading.Tasks;
using DevExpress.Mvvm;
using VisuNetCC.Db.Messages;
using VisuNetCC.Infrastructure;
using VisuNetCC.Infrastructure.Services;
using VisuNetCC.Models.Interfaces;
using VisuNetCC.ServiceClient;
using VisuNetRMShell4ServiceClient.Interfaces;
using VisuNetServiceContracts;

namespace VisuNetCC.CommunicationServices
{
  public class WallpaperLogoService
  {
    public virtual async Task TransferWallpaperFile(IRMShell4MaintenanceServiceClient channel, InstanceContext context,
      int deviceId, string fileName, string fullPath)
    {
      await this.TransferFile(channel, context, deviceId, fileName, fullPath, PathTypeEnum.Wallpaper);
    }

    public virtual async Task TransferLogoFile(IRMShell4MaintenanceServiceClient channel, InstanceContext context,
      int deviceId, string fileName, string fullPath)
    {
      await this.TransferFile(channel, context, deviceId, fileName, fullPath, PathTypeEnum.Logo);
    }

    private async Task TransferFile(IRMShell4MaintenanceServiceClient channel, InstanceContext context, int deviceId,
      string fileName, string fullPath, PathTypeEnum pathEnum)
    {
      Log.Debug(this, $"Transferring image file {fullPath} to {deviceId}");
      // ConnectionTimeout is read as a number of seconds.
      await VisuNetCCClient.UsingFileUploadServiceClientAsync(deviceId, TimeSpan.FromSeconds(VisuNetCCSettingsService.Instance.ConnectionTimeout),
        async (client) =>
        {
          // The file is opened read-only with shared read access and stays open until the upload
          // completes, since the message streams from it.
          using (FileStream filestream = File.Open(fullPath, FileMode.Open, FileAccess.Read, FileShare.Read))
          {
            ICredentialExtractionService credentialExtractionService =
              IoC.Instance.Get<ICredentialExtractionService>();


            // Path carries the enum's integer value, the only field that differs between wallpaper
            // and logo uploads.
            FileUploadMessage msg = new FileUploadMessage()
            {
              Filename = fileName,
              PasswordHash = credentialExtractionService.GetPassword(deviceId),
              User = credentialExtractionService.GetUserName(deviceId),
              Path = (int) pathEnum,
              Append = false,
              DataStream = filestream
            };

            await client.UploadFileAsync(msg);
          }
        });
    }
  }
}
