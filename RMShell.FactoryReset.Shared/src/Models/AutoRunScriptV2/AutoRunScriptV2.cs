using RMShell.FactoryReset.Shared.DataContracts;
using System;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace RMShell.FactoryReset.Shared.Models.AutoRunScriptV2
{
    /// <summary>
    /// The auto run script. This is the first file that will be read by Microsoft Windows on a system boot.
    /// This file holds parameters used by Microsoft Windows.
    /// </summary>
    [Serializable]
    [System.Xml.Serialization.XmlRoot("AutoRunScript")]
    public class AutoRunScriptV2 : ICloneable, IExtensibleDataObject
    {
        /// <summary>
        /// Xml AutoRunScript version. This must only be defined with major, minor and patch version.
        /// </summary>
        [XmlElement("Version")]
        public string Version { get; set; } = "2.0.0";

        /// <summary>
        /// Network Share Parameter holding the credentials to access the network share.
        /// </summary>
        [XmlElement("NetworkShareParameters")]
        public NetworkShareParametersV2 NetworkShareParameters { get; set; } = new NetworkShareParametersV2();

        /// <summary>
        /// Network interface configuration.
        /// </summary>
        [XmlArray("NetworkInterfaceDatas")]
        [XmlArrayItem("NetworkInterfaceData")]
        public NetworkInterfaceDataV2[] NetworkInterfaceDatas { get; set; } = new NetworkInterfaceDataV2[] { };

        /// <summary>
        /// Path of the backup image file in UNC format.
        /// This file must be located inside the image folder of the backup image share.
        /// </summary>
        /// <example>\\BackupimageServer\BackupShare\pxrec-prod-image-2.pcid</example>
        [XmlElement("ImageFilePath")]
        public string ImageFilePath { get; set; } = string.Empty;

        /// <summary>
        /// Windows Administrator password.
        /// </summary>
        [XmlElement("WindowsPassword")]
        public string WindowsPassword { get; set; } = string.Empty;

        /// <summary>
        /// Windows Domain used for Auto login.
        /// </summary>
        [XmlElement("AutoLoginWindowsDomain")]
        public string AutoLoginWindowsDomain { get; set; } = string.Empty;

        /// <summary>
        /// Windows UserName to use for Auto Login.
        /// </summary>
        [XmlElement("AutoLoginWindowsUserName")]
        public string AutoLoginWindowsUserName { get; set; } = string.Empty;

        /// <summary>
        /// Version of the RMShell. Required for support and update purposes.
        /// </summary>
        [XmlElement("ShellVersion")]
        public string ShellVersion { get; set; } = string.Empty;

        /// <summary>
        /// XmlSerializer needs this parameterless constructor. Defaults come from the property
        /// initializers, so Version starts as "2.0.0" and the strings start empty.
        /// </summary>
        public AutoRunScriptV2() { }

        /// <summary>
        /// AutoRunType is cast by its numeric value, so AutoRunTypeV2 and AutoRunTypeDataContract
        /// must keep the same values for each member. A null argument or a null
        /// NetworkInterfaceDatas array makes this throw. ExtensionData is not carried over.
        /// </summary>
        public static AutoRunScriptV2 ConvertAutoRunScriptDataContractToAutoRunScriptV2(AutoRunScriptDataContract autoRunScriptDataContract)
        {
            return new AutoRunScriptV2
            {
                Version = autoRunScriptDataContract.Version,
                AutoRunType = (AutoRunTypeV2)autoRunScriptDataContract.AutoRunType,
                NetworkShareParameters = NetworkShareParametersV2.ConvertNetworkShareParametersDataContractToNetworkShareParametersV2(autoRunScriptDataContract.NetworkShareParameters),
                NetworkInterfaceDatas = autoRunScriptDataContract.NetworkInterfaceDatas.Select(NetworkInterfaceDataV2.ConvertNetworkInterfaceDataDataContractToNetworkInterfaceDataV2).ToArray(),
                ImageFilePath = autoRunScriptDataContract.ImageFilePath,
                CloneStep = autoRunScriptDataContract.CloneStep,
                WindowsPassword = autoRunScriptDataContract.WindowsPassword,
                AutoLoginWindowsDomain = autoRunScriptDataContract.AutoLoginWindowsDomain,
                AutoLoginWindowsUserName = autoRunScriptDataContract.AutoLoginWindowsUserName,
                ShellVersion = autoRunScriptDataContract.ShellVersion
            };
        }

        /// <summary>
        /// Mirror of the conversion above, with the same rule on enum values. Select throws
        /// ArgumentNullException if NetworkInterfaceDatas is null.
        /// </summary>
        public static AutoRunScriptDataContract ConvertAutoRunScriptV2ToAutoRunScriptDataContract(AutoRunScriptV2 autoRunScriptV2)
        {
            return new AutoRunScriptDataContract
            {
                Version = autoRunScriptV2.Version,
                AutoRunType = (AutoRunTypeDataContract)autoRunScriptV2.AutoRunType,
                NetworkShareParameters = NetworkShareParametersV2.ConvertNetworkShareParametersV2ToNetworkShareParametersDataContract(autoRunScriptV2.NetworkShareParameters),
                NetworkInterfaceDatas = autoRunScriptV2.NetworkInterfaceDatas.Select(NetworkInterfaceDataV2.ConvertNetworkInterfaceDataV2ToNetworkInterfaceDataDataContract).ToArray(),
                ImageFilePath = autoRunScriptV2.ImageFilePath,
                CloneStep = autoRunScriptV2.CloneStep,
                WindowsPassword = autoRunScriptV2.WindowsPassword,
                AutoLoginWindowsDomain = autoRunScriptV2.AutoLoginWindowsDomain,
                AutoLoginWindowsUserName = autoRunScriptV2.AutoLoginWindowsUserName,
                ShellVersion = autoRunScriptV2.ShellVersion
            };
        }

        /// <summary>
        /// The source's auto-login domain, auto-login user and shell version are not read. Domain
        /// and shell version become empty, and the user becomes the shared default. Version is
        /// copied unchanged, so a result built from "1.0.0" still says "1.0.0", not "2.0.0".
        /// </summary>
        public static AutoRunScriptV2 ConvertAutoRunScriptToAutoRunScriptV2(AutoRunScript.AutoRunScript autoRunScript)
        {
            return new AutoRunScriptV2
            {
                Version = autoRunScript.Version,
                AutoRunType = (AutoRunTypeV2)autoRunScript.AutoRunType,
                NetworkShareParameters = NetworkShareParametersV2.ConvertNetworkShareParametersToNetworkShareParametersV2(autoRunScript.NetworkShareParameters),
                NetworkInterfaceDatas = autoRunScript.NetworkInterfaceDatas.Select(NetworkInterfaceDataV2.ConvertNetworkInterfaceDataToNetworkInterfaceDataV2).ToArray(),
                ImageFilePath = autoRunScript.ImageFilePath,
                CloneStep = autoRunScript.CloneStep,
                WindowsPassword = autoRunScript.WindowsPassword,
                AutoLoginWindowsDomain = string.Empty,
                AutoLoginWindowsUserName = FactoryResetSharedConstants.DEFAULT_AUTO_LOGIN_USER,
                ShellVersion = string.Empty
            };
        }

        /// <summary>
        /// The auto-login domain, auto-login user and shell version are not written to the older
        /// model. A trip from V2 to AutoRunScript and back therefore resets them to the values set
        /// in the conversion above.
        /// </summary>
        public static AutoRunScript.AutoRunScript ConvertAutoRunScriptV2ToAutoRunScript(AutoRunScriptV2 autoRunScriptV2)
        {
            return new AutoRunScript.AutoRunScript
            {
                Version = autoRunScriptV2.Version,
                AutoRunType = (AutoRunScript.AutoRunType)autoRunScriptV2.AutoRunType,
                NetworkShareParameters = NetworkShareParametersV2.ConvertNetworkShareParametersV2ToNetworkShareParameters(autoRunScriptV2.NetworkShareParameters),
                NetworkInterfaceDatas = autoRunScriptV2.NetworkInterfaceDatas.Select(x => NetworkInterfaceDataV2.ConvertNetworkInterfaceDataV2ToNetworkInterfaceData(x)).ToArray(),
                ImageFilePath = autoRunScriptV2.ImageFilePath,
                CloneStep = autoRunScriptV2.CloneStep,
                WindowsPassword = autoRunScriptV2.WindowsPassword
            };
        }

        /// <summary>
        /// Describes the behaviour of the RMShell and Factory Reset.
        /// </summary>
        [XmlElement("AutoRunType")]
        public AutoRunTypeV2 AutoRunType { get; set; }

        /// <summary>
        /// Clone Step that has to be searched after next system restart.
        /// </summary>
        [XmlElement("CloneStep")]
        public int CloneStep { get; set; }

        /// <summary>
        /// Creates a shallow copy of the object.
        /// </summary>
        /// <returns>New Cloned object.</returns>
        public object Clone()
        {
            // This is a shallow copy. The clone shares the NetworkShareParameters instance and the
            // NetworkInterfaceDatas array with the original, so editing either through the clone
            // also changes the original.
            return this.MemberwiseClone();
        }

        /// <summary>
        /// None of the converters in this class copy this value.
        /// </summary>
        public ExtensionDataObject ExtensionData { get; set; }
    }
}
