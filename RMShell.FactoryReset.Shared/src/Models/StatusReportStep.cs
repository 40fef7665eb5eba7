using System.Collections.Generic;
using System.Linq;

namespace RMShell.FactoryReset.Shared.Models
{
    /// <summary>
    /// The step a status report was sent from. Reports carry the step as its Value; the Name is
    /// the key suffix of the localized text ("StatusReportStep_" + Name).
    /// </summary>
    public class StatusReportStep
    {
        public static readonly StatusReportStep Unknown = new StatusReportStep(0, nameof(Unknown));
        public static readonly StatusReportStep MapNetworkShare = new StatusReportStep(1, nameof(MapNetworkShare));
        public static readonly StatusReportStep SetNetworkConfiguration = new StatusReportStep(2, nameof(SetNetworkConfiguration));
        public static readonly StatusReportStep ApplyImage = new StatusReportStep(3, nameof(ApplyImage));
        public static readonly StatusReportStep CaptureBackupImage = new StatusReportStep(4, nameof(CaptureBackupImage));
        public static readonly StatusReportStep CaptureCloneImage = new StatusReportStep(5, nameof(CaptureCloneImage));
        public static readonly StatusReportStep Reboot = new StatusReportStep(6, nameof(Reboot));
        public static readonly StatusReportStep Failed = new StatusReportStep(7, nameof(Failed));

        private static readonly List<StatusReportStep> steps = new List<StatusReportStep>
        {
            Unknown, MapNetworkShare, SetNetworkConfiguration, ApplyImage, CaptureBackupImage, CaptureCloneImage, Reboot, Failed
        };

        private StatusReportStep(int value, string name)
        {
            Value = value;
            Name = name;
        }

        public int Value { get; }

        public string Name { get; }

        /// <summary>
        /// A value no step has gives Unknown, like a step field that is not a number.
        /// </summary>
        public static StatusReportStep FromValue(int value)
        {
            return steps.FirstOrDefault(step => step.Value == value) ?? Unknown;
        }
    }
}
