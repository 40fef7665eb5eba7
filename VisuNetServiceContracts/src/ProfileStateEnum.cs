/*
 * Profile connection states, serialized under the default data-contract namespace because none is
 * given; Idle is zero.
 */
using System.Runtime.Serialization;

namespace VisuNetServiceContracts
{
    [DataContract]
    public enum ProfileStateEnum
    {
        [EnumMember]
        Idle,

        [EnumMember]
        Disconnected,

        [EnumMember]
        Connecting,

        [EnumMember]
        Connected,

        [EnumMember]
        ConnectionFailed,

        [EnumMember]
        ServerNotReachable
    }
}
