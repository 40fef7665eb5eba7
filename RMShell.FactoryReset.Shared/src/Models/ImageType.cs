/*
 * Image kinds with explicit codes, so reordering members keeps each number fixed.
 */
namespace RMShell.FactoryReset.Shared.Models
{
    public enum ImageType
    {
        Unknown = 0,
        PFOfficial = 1,
        Backup = 2,
        Clone = 3
    }
}
