using System.Threading.Tasks;

namespace VisuNetCC.CommunicationServices
{
    /// <summary>
    /// Asks the user for the password of a device; true when the user entered one.
    /// </summary>
    public interface IEnterRmPasswordPrompter
    {
        Task<bool> PromptUserToEnterPasswordAsync(int deviceId);
    }
}
