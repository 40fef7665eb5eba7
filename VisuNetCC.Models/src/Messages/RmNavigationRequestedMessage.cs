/*
 * Message whose only content is a settable integer DeviceId.
 */
namespace VisuNetCC.Models.Messages
{
    public class RmNavigationRequestedMessage
    {
        public int DeviceId { get; set; }
    }
}
