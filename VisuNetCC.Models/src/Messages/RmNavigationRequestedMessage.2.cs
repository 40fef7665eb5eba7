/*
 * Message object whose only payload is a device id, set after the parameterless constructor runs.
 */
namespace VisuNetCC.Models.Messages {
    public class RmNavigationRequestedMessage {
        public int DeviceId { get; set; }

        public RmNavigationRequestedMessage() {
            // nop
        }
    }
}
