/*
 * Reasons an update can fail, from preparation, validation and downgrade problems to timeouts,
 * script errors, a concurrent update or a missing file; UnknownError is zero.
 */
using System.Runtime.Serialization;

namespace VisuNetServiceContracts.DataTypes
{
    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/VisuNetCC4.Shared.DataTypes", Name = "UpdateErrorEnum")]
    public enum UpdateErrorEnum
    {
        [EnumMember]
        UnknownError,

        [EnumMember]
        PrepareUpdateError,

        [EnumMember]
        ValidationError,

        [EnumMember]
        DowngradeError,

        [EnumMember]
        TimeoutError,

        [EnumMember]
        ScriptError,

        [EnumMember]
        UpdateAlreadyRunning,

        [EnumMember]
        UpdateFileNotFound
    }
}
