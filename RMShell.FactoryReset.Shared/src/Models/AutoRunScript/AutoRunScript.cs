using System;
using System.Xml.Serialization;

namespace RMShell.FactoryReset.Shared.Models.AutoRunScript
{
    /// <summary>
    /// The auto run script of the versions 1.x, sent to Factory Resets before 6.2 (see
    /// AutoRunScriptVersionMapper). AutoRunScriptV2 converts to and from it.
    /// </summary>
    [Serializable]
    [XmlRoot("AutoRunScript")]
    public class AutoRunScript
    {
        /// <summary>
        /// Xml AutoRunScript version, with major, minor and patch version. 1.1.0 is the newest
        /// version the converters know.
        /// </summary>
        [XmlElement("Version")]
        public string Version { get; set; } = "1.1.0";

        [XmlElement("AutoRunType")]
        public AutoRunType AutoRunType { get; set; }

        /// <summary>
        /// The password inside is encrypted with the scheme of Version (see EncryptionService).
        /// </summary>
        [XmlElement("NetworkShareParameters")]
        public NetworkShareParameters NetworkShareParameters { get; set; } = new NetworkShareParameters();

        [XmlArray("NetworkInterfaceDatas")]
        [XmlArrayItem("NetworkInterfaceData")]
        public NetworkInterfaceData[] NetworkInterfaceDatas { get; set; } = new NetworkInterfaceData[] { };

        [XmlElement("ImageFilePath")]
        public string ImageFilePath { get; set; } = string.Empty;

        [XmlElement("CloneStep")]
        public int CloneStep { get; set; }

        [XmlElement("WindowsPassword")]
        public string WindowsPassword { get; set; } = string.Empty;
    }
}
