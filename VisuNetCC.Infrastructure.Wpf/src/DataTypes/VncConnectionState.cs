namespace VisuNetCC.Infrastructure.DataTypes
{
    /// <summary>
    /// State of the VNC viewer of session shadowing; a new dialog starts disconnected.
    /// </summary>
    public enum VncConnectionState
    {
        Disconnected,
        Connecting,
        Connected
    }
}
