/*
 * Holds the user's choices shared across the credential wizard: the chosen path, five checkbox
 * flags and per-key lists of credential edits. Action models hand this one instance to their
 * steps.
 */
using System.Collections.Generic;
using VisuNetCC.DataTypes.CredentialItems;

namespace VisuNetCC.Wizards.Credential.Models
{
    public class CredentialWizardModel
    {
        public CredentialsPathEnum Path { get; set; }
        public bool IsChangeLocalUserChecked { get; set; }
        public bool IsChangeLocalUserRoleChecked { get; set; }
        public bool IsChangeDesktopSharingChecked { get; set; }
        public bool IsChangeSmartScreenSaverChecked { get; set; }
        public bool IsChangeFactoryResetChecked { get; set; }

        /// <summary>
        /// The dictionary is get-only and created once, so callers fill the existing dictionary
        /// rather than replacing it. Page view models declare their CredentialStorageKeyEnum key
        /// through ItemChangesListKey.
        /// </summary>
        public Dictionary<CredentialStorageKeyEnum, List<CredentialItem>> ItemChangesList { get; } =
            new Dictionary<CredentialStorageKeyEnum, List<CredentialItem>>();
    }
}
