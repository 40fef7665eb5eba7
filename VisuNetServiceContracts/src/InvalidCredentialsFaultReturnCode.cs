/*
 * Return codes for an invalid-credentials fault; Failed is the zero default, and the Invalid
 * members name which credential part was rejected.
 */
using System.Runtime.Serialization;

namespace VisuNetServiceContracts
{
    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/VisuNetCC4.Shared.DataTypes", Name = "InvalidCredentialsFaultReturnCode")]
    public enum InvalidCredentialsFaultReturnCode
    {
        [EnumMember]
        Failed,

        [EnumMember]
        Successful,

        [EnumMember]
        InvalidCredentials,

        [EnumMember]
        InvalidUser,

        [EnumMember]
        InvalidDomain,

        [EnumMember]
        InvalidPassword
    }
}
