/*
 * Holds the UNC path, user name and password for a network share in XML form, and converts them
 * field by field to and from NetworkShareParameters and NetworkShareParametersDataContract. All
 * three strings start out empty rather than null, so a fresh instance serializes with empty
 * elements instead of leaving them out. Each converter builds a new object from its argument
 * without a null check, and Clone returns a shallow copy.
 */
using RMShell.FactoryReset.Shared.DataContracts;
using System;
using System.Xml.Serialization;

namespace RMShell.FactoryReset.Shared.Models.AutoRunScriptV2
{
    /// <summary>
    /// The network share parameters.
    /// </summary>
    [Serializable]
    [XmlRoot("NetworkShareParameters")]
    public class NetworkShareParametersV2: ICloneable
    {
        /// <summary>
        /// Windows UNC path to access a network share.
        /// </summary>
        [XmlElement("Path")]
        public string Path { get; set; } = string.Empty;

        /// <summary>
        /// Username to access the network share without a windows domain.
        /// </summary>
        [XmlElement("Username")]
        public string Username { get; set; } = string.Empty;

        /// <summary>
        /// Password to access the network share.
        /// </summary>
        [XmlElement("Password")]
        public string Password { get; set; } = string.Empty;

        /// <summary>
        /// Used by AutoRunScriptV2.ConvertAutoRunScriptToAutoRunScriptV2; a null source throws
        /// NullReferenceException here.
        /// </summary>
        public static NetworkShareParametersV2 ConvertNetworkShareParametersToNetworkShareParametersV2(NetworkShareParameters networkShareParameters)
        {
            return new NetworkShareParametersV2
            {
                Path = networkShareParameters.Path,
                Username = networkShareParameters.Username,
                Password = networkShareParameters.Password
            };
        }

        /// <summary>
        /// Inverse of the converter above, used when an AutoRunScriptV2 is turned back into the
        /// older AutoRunScript.
        /// </summary>
        public static NetworkShareParameters ConvertNetworkShareParametersV2ToNetworkShareParameters(NetworkShareParametersV2 networkShareParametersV2)
        {
            return new NetworkShareParameters
            {
                Path = networkShareParametersV2.Path,
                Username = networkShareParametersV2.Username,
                Password = networkShareParametersV2.Password
            };
        }

        /// <summary>
        /// Used by ConvertAutoRunScriptDataContractToAutoRunScriptV2 to map the data contract's
        /// share parameters.
        /// </summary>
        public static NetworkShareParametersV2 ConvertNetworkShareParametersDataContractToNetworkShareParametersV2(NetworkShareParametersDataContract networkShareParametersDataContract)
        {
            return new NetworkShareParametersV2
            {
                Path = networkShareParametersDataContract.Path,
                Username = networkShareParametersDataContract.Username,
                Password = networkShareParametersDataContract.Password
            };
        }

        /// <summary>
        /// Inverse of the data-contract converter above; all three strings are copied unchanged.
        /// </summary>
        public static NetworkShareParametersDataContract ConvertNetworkShareParametersV2ToNetworkShareParametersDataContract(NetworkShareParametersV2 networkShareParametersV2)
        {
            return new NetworkShareParametersDataContract
            {
                Path = networkShareParametersV2.Path,
                Username = networkShareParametersV2.Username,
                Password = networkShareParametersV2.Password
            };
        }

        /// <summary>
        /// Creates a shallow copy of the object.
        /// </summary>
        /// <returns>New Cloned object.</returns>
        public object Clone()
        {
            // MemberwiseClone copies the three string references; strings are immutable, so
            // setting a property on the copy replaces its reference and leaves the original
            // unchanged.
            return this.MemberwiseClone();
        }
    }
}
