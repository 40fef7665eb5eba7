/*
 * Uses the Windows account name of the current process identity as the single sign-on name.
 */
using System.Security.Principal;

namespace VisuNetCC.Services
{
    public class SingleSignOnService : ISingleSignOnService
    {
        public string GetCurrentSingleSignOnName()
        {
            return WindowsIdentity.GetCurrent().Name;
        }
    }
}
