/*
 * Declares a lookup that returns the current single sign-on name as a string.
 */
namespace VisuNetCC.Services
{
    public interface ISingleSignOnService
    {
        string GetCurrentSingleSignOnName();
    }
}
