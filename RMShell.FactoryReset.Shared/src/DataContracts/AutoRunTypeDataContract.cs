/*
 * Data contract form of the auto-run kinds, serialized by member name with the same members and
 * order as AutoRunTypeV2.
 */
using System.Runtime.Serialization;

namespace RMShell.FactoryReset.Shared.DataContracts
{
    [DataContract(Namespace = "http://datacontracts.example/factoryreset/", Name = "AutoRunTypeDataContract")]
    public enum AutoRunTypeDataContract
    {
        [EnumMember]
        Unknown,

        [EnumMember]
        ApplyImage,

        [EnumMember]
        CaptureBackupImage,

        [EnumMember]
        CaptureCloneImage
    }
}
