/*
 * Lifecycle states of an online data cleanup, with separate stopping, canceling and error
 * outcomes, all serialized by name; Init is the zero default value.
 */
using System.Runtime.Serialization;

namespace VisuNetServiceContracts.DataTypes
{
    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/VisuNetCC4.Shared.DataTypes")]
    public enum CleanupStatusOnlineDataEnum
    {
        [EnumMember]
        Init,

        [EnumMember]
        Starting,

        [EnumMember]
        Running,

        [EnumMember]
        Stopping,

        [EnumMember]
        Stopped,

        [EnumMember]
        Error,

        [EnumMember]
        Canceling,

        [EnumMember]
        Canceled
    }
}
