/*
 * Host name, IP address and port for reaching a device; the port defaults to 8023.
 */
namespace VisuNetCC.Views.RMDevices.DataTypes
{
    public class RMDeviceCommunicationItem
    {
        public string HostName { get; set; }
        public string IpAddress { get; set; }
        public int Port { get; set; } = 8023;
    }
}
