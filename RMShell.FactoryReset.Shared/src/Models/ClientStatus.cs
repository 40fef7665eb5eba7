/*
 * Client lifecycle states, with Unknown as the zero default.
 */
namespace RMShell.FactoryReset.Shared.Models
{
    public enum ClientStatus
    {
        Unknown,
        Starting,
        Running,
        Stopping,
        NotRunning,
    }
}
