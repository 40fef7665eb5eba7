/*
 * Proxy configuration: a single server and port, separate server and port pairs for HTTP, HTTPS,
 * FTP and SOCKS, an override string, and flags for enabling the proxy, using one server for all
 * protocols, ignoring localhost, and loading the settings at shell start.
 */
using System.Runtime.Serialization;
using System.ServiceModel;

namespace VisuNetServiceContracts
{
    [DataContract]
    public class ProxySettingsDataContract : IExtensibleDataObject
    {
        [DataMember]
        public string ProxyServer { get; set; }

        [DataMember]
        public string ProxyOverride { get; set; }

        [DataMember]
        public bool ProxyEnabled { get; set; }

        [DataMember]
        public string ProxyHttp { get; set; }

        [DataMember]
        public string ProxyHttps { get; set; }

        [DataMember]
        public string ProxyFtp { get; set; }

        [DataMember]
        public string ProxySocks { get; set; }

        //only one proxyserver is used => allproxyserver
        [DataMember]
        public bool ProxyOneForAllEnabled { get; set; }

        /// <summary>
        /// Ports are uint, so negative values cannot occur, but nothing here limits them to 65535;
        /// an unset port reads 0.
        /// </summary>
        [DataMember]
        public uint ProxyServerPort { get; set; }

        [DataMember]
        public uint ProxyHttpPort { get; set; }

        [DataMember]
        public uint ProxyHttpsPort { get; set; }

        [DataMember]
        public uint ProxyFtpPort { get; set; }

        [DataMember]
        public uint ProxySocksPort { get; set; }

        //ignore the proxserver if the path is a localhost one
        [DataMember]
        public bool ProxyIgnoreLocalhostEnabled { get; set; }

        /// <summary>
        /// See <see cref="IExtensibleDataObject.ExtensionData"/>.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public ExtensionDataObject ExtensionData { get; set; }

        /// <summary>
        /// The true default comes from the initializer and is lost when DataContractSerializer
        /// creates the object, because it skips initializers; a missing member then reads false.
        /// </summary>
        [DataMember]
        public bool LoadSettingsOnShellStart { get; set; } = true;
    }
}
