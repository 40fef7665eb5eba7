/*
 * GetFirmwareUpdateInfo calls SetParameter first. Then, on a pool thread, it empties a fixed
 * working folder, runs the packer to extract the two files, and parses whatever was extracted. Any
 * exception is logged and makes the result null. A package missing one of the files still gives an
 * info object, with that file's Exists flag false.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Linq;
using VisuNetCC4.Shared.Interfaces;
using VisuNetCC4.Shared.Models;

namespace VisuNetCC4.Shared.Services
{
    /// <summary>
    /// Reads the info file (FirmwareUpdateInfo.xml) and the read-me (ReadMe.txt) out of a firmware
    /// update package. The packer (7za) extracts both into a folder under TmpPath. The derived
    /// class sets the logger, the packer and the temporary folder in SetParameter.
    /// </summary>
    public abstract class FirmwareUpdateInfoServiceBase
    {
        public const string InfoFileName = "FirmwareUpdateInfo.xml";
        public const string ReadMeFileName = "ReadMe.txt";

        protected ILogService Log { get; set; }

        protected string PackerPath { get; set; }

        protected string TmpPath { get; set; }

        protected abstract void SetParameter();

        /// <summary>
        /// Null when the package can't be read.
        /// </summary>
        public Task<FirmwareUpdateInfo> GetFirmwareUpdateInfo(string firmwareUpdateFilePath)
        {
            // This runs on the caller's thread before the task starts, so the paths and the logger
            // are set before the worker reads them.
            SetParameter();
            return Task.Run(() =>
            {
                try
                {
                    // The folder is emptied first so that files left from an earlier package can't
                    // be read as this one's.
                    string folder = Path.Combine(TmpPath, "FirmwareUpdateInfo");
                    if (Directory.Exists(folder))
                    {
                        Directory.Delete(folder, true);
                    }

                    Directory.CreateDirectory(folder);
                    Extract(firmwareUpdateFilePath, folder);
                    return ReadFirmwareUpdateInfo(folder);
                }
                catch (Exception ex)
                {
                    Log?.Error(this, "Could not read the firmware update info of " + firmwareUpdateFilePath, ex);
                    return null;
                }
            });
        }

        private void Extract(string packagePath, string folder)
        {
            // The e command extracts without the archive's folders, -r matches the two names in
            // any subfolder, and -y answers yes to prompts such as overwrite.
            var startInfo = new ProcessStartInfo(PackerPath,
                $"e \"{packagePath}\" -o\"{folder}\" {InfoFileName} {ReadMeFileName} -r -y")
            {
                UseShellExecute = false,
                CreateNoWindow = true
            };
            using (Process packer = Process.Start(startInfo))
            {
                // The exit code is only logged; a failed extraction shows up as missing files, not
                // as an exception.
                packer.WaitForExit();
                Log?.Debug(this, $"Packer exit code {packer.ExitCode} for {packagePath}");
            }
        }

        /// <summary>
        /// Reads what the packer extracted into <paramref name="folder"/>.
        /// </summary>
        private static FirmwareUpdateInfo ReadFirmwareUpdateInfo(string folder)
        {
            var info = new FirmwareUpdateInfo();
            string infoFile = Path.Combine(folder, InfoFileName);
            if (File.Exists(infoFile))
            {
                // Malformed XML throws here, and the whole call returns null even if the read-me
                // could have been read.
                XElement root = XElement.Load(infoFile);
                info.FirmwareInfoFileExists = true;
                info.Name = (string)root.Element("Name");
                info.Description = (string)root.Element("Description");
                // A missing element gives 0; text that isn't a number throws, and the whole result
                // becomes null.
                info.NeededDiskSpace = (long?)root.Element("NeededDiskSpace") ?? 0;
                // Null when the SupportedReleaseIds element is missing; an element with no
                // ReleaseId children gives an empty list.
                info.SupportedReleaseIds = root.Element("SupportedReleaseIds")?.Elements("ReleaseId").Select(x => x.Value).ToList();
            }

            string readMeFile = Path.Combine(folder, ReadMeFileName);
            if (File.Exists(readMeFile))
            {
                info.ReadMeFileExists = true;
                info.ReadMeContent = File.ReadAllText(readMeFile);
            }

            return info;
        }
    }
}
