/*
 * Maps each Internet Explorer profile version to its dialog view and view-model types. Versions
 * 1.0 and 1.1 use v10, 1.2 and 1.3 use v12, and 2.0, 5.0 and 6.0 use v20. There is no key for 5.1.
 */
using System;
using System.Collections.Generic;
using VisuNetCC.ProfileDialogs.Common;
using VisuNetCC.ProfileDialogs.InternetExplorer.v12;
using VisuNetCC.ProfileDialogs.InternetExplorer.v20;
using VisuNetCC.ProfileDialogs.Internet_Explorer.v10;

namespace VisuNetCC.ProfileDialogs.ProfileDialogs.Internet_Explorer
{
    class ProfileEditDialogInfoFactoryIE : ProfileEditDialogInfoInfoFactoryBase
    {
        /// <summary>
        /// A new dictionary is built on every read of Map, so a repeated key would throw
        /// ArgumentException there. An exact match needs a two-part Version such as new Version(2,
        /// 0).
        /// </summary>
        protected override IDictionary<Version, EditProfileDialogInfo> Map => new Dictionary<Version, EditProfileDialogInfo>()
        {
            { new Version(1, 0), new EditProfileDialogInfo(typeof(EditIeProfileView10), typeof(EditIeProfileViewModel10)) },
            { new Version(1, 1), new EditProfileDialogInfo(typeof(EditIeProfileView10), typeof(EditIeProfileViewModel10)) },
            { new Version(1, 2), new EditProfileDialogInfo(typeof(EditIeProfileView12), typeof(EditIeProfileViewModel12)) },
            { new Version(1, 3), new EditProfileDialogInfo(typeof(EditIeProfileView12), typeof(EditIeProfileViewModel12)) },
            { new Version(2, 0), new EditProfileDialogInfo(typeof(EditIeProfileView20), typeof(EditIeProfileViewModel20)) },
            { new Version(5, 0), new EditProfileDialogInfo(typeof(EditIeProfileView20), typeof(EditIeProfileViewModel20)) },
            { new Version(6, 0), new EditProfileDialogInfo(typeof(EditIeProfileView20), typeof(EditIeProfileViewModel20)) },
        };
    }
}
