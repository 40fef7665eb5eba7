/*
 * Contract for objects that expose a readable and writable UserPassword string.
 */
namespace VisuNetCC.ProfileDialogs.Common
{
    public interface IProfilePasswordChangeable
    {
        string UserPassword { get; set; }
    }
}
