/*
 * Disk device row used for firmware update checks. It holds a status and message pair for each
 * flyout check, plus release, performance-data and disk-space details, and one overall validation
 * result. The flyout and detail properties are plain auto-properties that raise no
 * PropertyChanged, so a bound view sees a new value only when it rereads them.
 */
using RMShell.FactoryReset.Shared.Models;
using VisuNetCC.Infrastructure.DataTypes;

namespace VisuNetCC.DataTypes.DeviceItems
{
    public class FirmwareUpdateDeviceItem : DiskDeviceItem
    {
        /// <summary>
        /// Validation starts Disabled with a null message until a check assigns a result.
        /// </summary>
        private StatusIndicatorEnum validationStatus = StatusIndicatorEnum.Disabled;
        private string validationMessage;

        /// <summary>
        /// Flyout Properties
        /// </summary>
        public StatusIndicatorEnum FlyoutIsCommunicationStatusCompatible { get; set; } = StatusIndicatorEnum.Disabled;

        /// <summary>
        /// Each flyout check pairs a status with a message. Every status starts Disabled and every
        /// message starts empty.
        /// </summary>
        public string FlyoutCommunicationStatusMessage { get; set; } = string.Empty;

        public StatusIndicatorEnum FlyoutIsWriteFilterCompatible { get; set; } = StatusIndicatorEnum.Disabled;

        public string FlyoutWriteFilterMessage { get; set; } = string.Empty;

        public StatusIndicatorEnum FlyoutIsRMShellVersionCompatible { get; set; } = StatusIndicatorEnum.Disabled;

        public string FlyoutRMShellVersionMessage { get; set; } = string.Empty;

        public StatusIndicatorEnum FlyoutIsOSVersionCompatible { get; set; } = StatusIndicatorEnum.Disabled;

        public string FlyoutOSVersionMessage { get; set; } = string.Empty;

        public StatusIndicatorEnum FlyoutIsDiskSpaceCompatible { get; set; } = StatusIndicatorEnum.Disabled;

        public string FlyoutDiskSpaceMessage { get; set; } = string.Empty;

        public StatusIndicatorEnum FlyoutIsCCLicenseCompatible { get; set; } = StatusIndicatorEnum.Disabled;

        public string FlyoutCCLicenseMessage { get; set; } = string.Empty;

        //ctor
        public FirmwareUpdateDeviceItem(int deviceId)
            : base(deviceId)
        {

        }

        public string ReleaseId { get; set; }

        public bool SupportsPerformanceData { get; set; }

        /// <summary>
        /// Available size of the Windows partition on the Device.
        /// </summary>
        public long WindowsPartitionAvailable { get; set; }

        /// <summary>
        /// Checks whether a custom indication for the disk space availability should be considered.
        /// </summary>
        public bool CustomWarningDiskSpace { get; set; }

        /// <summary>
        /// Unlike SetProperty, this setter raises PropertyChanged on every assignment, even when
        /// the value is unchanged.
        /// </summary>
        public StatusIndicatorEnum ValidationStatus
        {
            get => validationStatus;
            set
            {
                validationStatus = value;
                RaisePropertyChanged(nameof(ValidationStatus));
            }
        }

        /// <summary>
        /// Also raises PropertyChanged on every assignment, including when the same message is
        /// assigned again.
        /// </summary>
        public string ValidationMessage
        {
            get => validationMessage;
            set
            {
                validationMessage = value;
                RaisePropertyChanged(nameof(ValidationMessage));
            }
        }
    }
}
