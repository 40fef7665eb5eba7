/*
 * Three backend modes, normal operation and two update stages, serialized by member name with
 * Normal as zero.
 */
using System.Runtime.Serialization;

namespace VisuNetServiceContracts.DataTypes
{
    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/VisuNetCC4.Shared.DataTypes", Name = "BackendModeEnum")]
    public enum BackendModeEnum
    {
        [EnumMember]
        Normal,
        [EnumMember]
        UpdateModeStartSetup,
        [EnumMember]
        UpdateMode
    }
}
