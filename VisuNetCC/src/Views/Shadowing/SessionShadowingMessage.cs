namespace VisuNetCC.Views.Shadowing
{
    /// <summary>
    /// Sent through the messenger with the device id as token, between the session shadowing dialog
    /// view model and its view.
    /// </summary>
    public class SessionShadowingMessage
    {
        public enum SessionShadowingMessageType
        {
            Connected,
            ObservationStarted,
            ObservationStopped
        }

        public SessionShadowingMessageType MessageType { get; set; }
    }
}
