using System;
using System.Runtime.Serialization;

namespace RMShell.FactoryReset.Shared.DataContracts
{
    /// <summary>
    /// The auto run script. This is the first file that will be read by Microsoft Windows on a system boot.
    /// This file holds parameters used by Microsoft Windows.
    /// </summary>
    [DataContract(Name = "AutoRunScriptDataContract", Namespace = "http://datacontracts.vendor.example/factoryreset/")]
    public class AutoRunScriptDataContract: ICloneable, IExtensibleDataObject
    {
        /// <summary>
        /// Xml AutoRunScript version. This must only be defined with major, minor and patch version.
        /// </summary>
        [DataMember]
        public string Version { get; set; } = "2.0.0";

        /// <summary>
        /// Describes the behaviour of the RMShell and Factory Reset.
        /// </summary>
        [DataMember]
        public AutoRunTypeDataContract AutoRunType { get; set; }

        /// <summary>
        /// Network Share Parameter holding the credentials to access the network share.
        /// </summary>
        [DataMember]
        public NetworkShareParametersDataContract NetworkShareParameters { get; set; } = new NetworkShareParametersDataContract();

        /// <summary>
        /// Network interface configuration.
        /// </summary>
        [DataMember]
        public NetworkInterfaceDataDataContract[] NetworkInterfaceDatas { get; set; } = new NetworkInterfaceDataDataContract[] { };

        /// <summary>
        /// Path of the backup image file in UNC format.
        /// This file must be located inside the image folder of the backup image share.
        /// </summary>
        /// <example>\\BackupimageServer\BackupShare\pxrec-prod-image-2.pcid</example>
        [DataMember]
        public string ImageFilePath { get; set; } = string.Empty;

        /// <summary>
        /// Clone Step that has to be searched after next system restart.
        /// </summary>
        [DataMember]
        public int CloneStep { get; set; }

        /// <summary>
        /// Windows Administrator password.
        /// </summary>
        [DataMember]
        public string WindowsPassword { get; set; } = string.Empty;

        /// <summary>
        /// Windows Domain used for Auto login.
        /// </summary>
        [DataMember]
        public string AutoLoginWindowsDomain { get; set; } = string.Empty;

        /// <summary>
        /// Windows UserName to use for Auto Login.
        /// </summary>
        [DataMember]
        public string AutoLoginWindowsUserName { get; set; } = string.Empty;

        /// <summary>
        /// Version of the RMShell. Required for support and update purposes.
        /// </summary>
        [DataMember]
        public string ShellVersion { get; set; } = string.Empty;

        /// <summary>
        /// Creates a shallow copy of the object.
        /// </summary>
        /// <returns>New Cloned object.</returns>
        public object Clone()
        {
            // This is a shallow copy. The clone shares the NetworkShareParameters instance and the
            // NetworkInterfaceDatas array with the original, so changes made through one show in
            // the other.
            return this.MemberwiseClone();
        }

        /// <summary>
        /// DataContractSerializer keeps members it does not know here, so data from a newer
        /// contract survives a read and write. The V2 converters do not copy this value.
        /// </summary>
        public ExtensionDataObject ExtensionData { get; set; }
    }
}
