/*
 * Immutable message carrying a device id, an action type string and a status report, all set once
 * by the constructor.
 */
using RMShell.FactoryReset.Shared.Models;

namespace VisuNetCC.Messages {
    public class FactoryResetNotificationMessage {

        public string ActionType { get; }

        public int DeviceId { get; }

        public StatusReport StatusReport { get; }

        public FactoryResetNotificationMessage(int deviceId, string actionType, StatusReport statusReport) {
            DeviceId = deviceId;
            ActionType = actionType;
            StatusReport = statusReport;
        }
    }
}
