/*
 * XML-serializable auto-run kinds; StatusReportConverter writes their integer values into its
 * first field.
 */
using System;
using System.Xml.Serialization;

namespace RMShell.FactoryReset.Shared.Models.AutoRunScriptV2
{
    [Serializable]
    [XmlRoot(ElementName = "AutoRunType")]
    public enum AutoRunTypeV2
    {
        Unknown,

        ApplyImage,

        CaptureBackupImage,

        CaptureCloneImage,
    }
}
