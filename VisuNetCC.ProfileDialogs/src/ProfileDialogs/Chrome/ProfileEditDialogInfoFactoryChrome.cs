/*
 * Maps the profile assembly versions of the Chrome profile type to the edit dialog information
 * they use. Versions 1.0 and 1.1 use the v10 view and view model pair, and every later listed
 * version up to 6.0 uses the v12 pair.
 */
using System;
using System.Collections.Generic;

using VisuNetCC.ProfileDialogs.Chrome.v10;
using VisuNetCC.ProfileDialogs.Chrome.v12;
using VisuNetCC.ProfileDialogs.Common;

namespace VisuNetCC.ProfileDialogs.ProfileDialogs.Chrome
{

    /// <summary>
    /// Factory Pattern
    /// </summary>
    internal class ProfileEditDialogInfoFactoryChrome : ProfileEditDialogInfoInfoFactoryBase
    {

        /// <seealso cref="IProfileEditDialogInfoFactory.GetDialogInfoProfileItem"/>
        protected override IDictionary<Version, EditProfileDialogInfo> Map
        {
            get
            {
                // Each read of Map builds a new dictionary and new EditProfileDialogInfo objects.
                // The keys are two-part versions, and Version equality compares every component,
                // so 1.2 does not equal 1.2.0.
                return new Dictionary<Version, EditProfileDialogInfo>
                {
                    { new Version(1, 0), new EditProfileDialogInfo(typeof(EditChromeProfileView10), typeof(EditChromeProfileViewModel10)) },
                    { new Version(1, 1), new EditProfileDialogInfo(typeof(EditChromeProfileView10), typeof(EditChromeProfileViewModel10)) },
                    { new Version(1, 2), new EditProfileDialogInfo(typeof(EditChromeProfileView12), typeof(EditChromeProfileViewModel12)) },
                    { new Version(1, 3), new EditProfileDialogInfo(typeof(EditChromeProfileView12), typeof(EditChromeProfileViewModel12)) },
                    { new Version(2, 0), new EditProfileDialogInfo(typeof(EditChromeProfileView12), typeof(EditChromeProfileViewModel12)) },
                    { new Version(5, 0), new EditProfileDialogInfo(typeof(EditChromeProfileView12), typeof(EditChromeProfileViewModel12)) },
                    { new Version(6, 0), new EditProfileDialogInfo(typeof(EditChromeProfileView12), typeof(EditChromeProfileViewModel12)) },
                    // Add new AssemblyVersions here
                };
            }
        }

    }

}
