using System;
using System.Xml.Serialization;

namespace RMShell.FactoryReset.Shared.Models
{
    /// <summary>
    /// The network share parameters of the auto run script 1.x.
    /// </summary>
    [Serializable]
    [XmlRoot("NetworkShareParameters")]
    public class NetworkShareParameters
    {
        [XmlElement("Path")]
        public string Path { get; set; } = string.Empty;

        [XmlElement("Username")]
        public string Username { get; set; } = string.Empty;

        [XmlElement("Password")]
        public string Password { get; set; } = string.Empty;
    }
}
