/*
 * Wire form of a network share's path and credentials. DataContractSerializer does not run field
 * initializers, so a member absent from the received data stays null, not empty.
 */
using System.Runtime.Serialization;

namespace RMShell.FactoryReset.Shared.DataContracts
{
    /// <summary>
    /// Wire form of NetworkShareParametersV2.
    /// </summary>
    [DataContract(Name = "NetworkShareParametersDataContract", Namespace = "http://datacontracts.vendor.example/factoryreset/")]
    public class NetworkShareParametersDataContract
    {
        [DataMember]
        public string Path { get; set; } = string.Empty;

        [DataMember]
        public string Username { get; set; } = string.Empty;

        [DataMember]
        public string Password { get; set; } = string.Empty;
    }
}
