/*
 * Supplies the settings FirmwareUpdateInfoServiceBase uses: the log service, the path of 7za.exe
 * in the executable's folder, and a temporary folder. The temporary folder is the same
 * application-data VisuNetCC folder that holds the project cache.
 */
using System.IO;
using VisuNetCC.Infrastructure;
using VisuNetCC4.Shared.Interfaces;
using VisuNetCC4.Shared.Services;

namespace VisuNetCC.Services {
    internal class FirmwareUpdateInfoServiceCC : FirmwareUpdateInfoServiceBase {
        private string Get7zaPath() {
            string exePath = Path.Combine(HelperFunctions.GetExecutionFolder(), "7za.exe");
            Log.Debug(this, "Packer Path: " + exePath);

            return exePath;
        }

        private string GetTempPath() {
            var execDir = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData);
            return Path.Combine(execDir, "VisuNetCC");
        }

        protected override void SetParameter() {
            Log = IoC.Instance.Get<ILogService>();
            PackerPath = Get7zaPath();
            TmpPath = GetTempPath();
        }
    }
}
