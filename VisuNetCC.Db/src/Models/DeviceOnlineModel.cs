/*
 * Mutable data holder for a device's Id, current service version, a priority flag and a
 * DeviceOnlineData payload; it carries no logic.
 */
using VisuNetServiceContracts;

namespace VisuNetCC.Db.Models
{
    public class DeviceOnlineModel
    {
        public int              Id                      { get; set; }
        public string           CurrentServiceVersion   { get; set; }
        public bool             RefreshHighPriority     { get; set; }
        public DeviceOnlineData OnlineData              { get; set; }
    }
}
