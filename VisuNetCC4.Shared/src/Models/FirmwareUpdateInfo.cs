using System.Collections.Generic;

namespace VisuNetCC4.Shared.Models
{
    /// <summary>
    /// What a firmware update package tells about itself. NeededDiskSpace is in bytes, 0 when not
    /// known. SupportedReleaseIds is null when the package names none, and empty when it accepts
    /// every release.
    /// </summary>
    public class FirmwareUpdateInfo
    {
        public bool FirmwareInfoFileExists { get; set; }

        public string Name { get; set; }

        public string Description { get; set; }

        public long NeededDiskSpace { get; set; }

        public List<string> SupportedReleaseIds { get; set; }

        public bool ReadMeFileExists { get; set; }

        public string ReadMeContent { get; set; }
    }
}
