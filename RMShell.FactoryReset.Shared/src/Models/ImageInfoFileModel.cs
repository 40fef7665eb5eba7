using System.Collections.Generic;

namespace RMShell.FactoryReset.Shared.Models
{
    /// <summary>
    /// The content of the info file of an image, or the same data taken from a device, so that
    /// ImageCompatibilityService can compare both.
    /// </summary>
    public class ImageInfoFileModel
    {
        public ImageType ImageType { get; set; }

        public string Description { get; set; }

        /// <summary>
        /// The image version of the image, or of the device.
        /// </summary>
        public string Version { get; set; }

        /// <summary>
        /// The device image versions the image may be applied to.
        /// </summary>
        public List<string> CompatibleVersions { get; set; } = new List<string>();

        public string Serial { get; set; }

        public string Touch { get; set; }
    }
}
