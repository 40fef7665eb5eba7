/*
 * Maps each clone-display profile version to the view and view-model types that edit it. Versions
 * 1.0 and 1.1 use v10, 1.2 uses v12, 1.3, 2.0 and 5.0 use v13, and 5.1 and 6.0 use v51. A version
 * without a key, such as 3.0, has no entry here.
 */
using System;
using System.Collections.Generic;
using VisuNetCC.ProfileDialogs.CloneDisplay.v10;
using VisuNetCC.ProfileDialogs.CloneDisplay.v12;
using VisuNetCC.ProfileDialogs.CloneDisplay.v13;
using VisuNetCC.ProfileDialogs.CloneDisplay.v51;
using VisuNetCC.ProfileDialogs.Common;

namespace VisuNetCC.ProfileDialogs.ProfileDialogs.CloneDisplay
{
    class ProfileEditDialogInfoFactoryCloneDisplay : ProfileEditDialogInfoInfoFactoryBase
    {
        /// <summary>
        /// The expression body builds a new dictionary on every read of Map, and a duplicate key
        /// would make that read throw ArgumentException. Keys are two-part, and new Version(1, 0)
        /// does not equal new Version(1, 0, 0).
        /// </summary>
        protected override IDictionary<Version, EditProfileDialogInfo> Map => new Dictionary<Version, EditProfileDialogInfo>()
        {
            { new Version(1, 0), new EditProfileDialogInfo(typeof(EditCloneDisplayProfileView10), typeof(EditCloneDisplayProfileViewModel10)) },
            { new Version(1, 1), new EditProfileDialogInfo(typeof(EditCloneDisplayProfileView10), typeof(EditCloneDisplayProfileViewModel10)) },
            { new Version(1, 2), new EditProfileDialogInfo(typeof(EditCloneDisplayProfileView12), typeof(EditCloneDisplayProfileViewModel12)) },
            { new Version(1, 3), new EditProfileDialogInfo(typeof(EditCloneDisplayProfileView13), typeof(EditCloneDisplayProfileViewModel13)) },
            { new Version(2, 0), new EditProfileDialogInfo(typeof(EditCloneDisplayProfileView13), typeof(EditCloneDisplayProfileViewModel13)) },
            { new Version(5, 0), new EditProfileDialogInfo(typeof(EditCloneDisplayProfileView13), typeof(EditCloneDisplayProfileViewModel13)) },
            { new Version(5, 1), new EditProfileDialogInfo(typeof(EditCloneDisplayProfileView51), typeof(EditCloneDisplayProfileViewModel51)) },
            { new Version(6, 0), new EditProfileDialogInfo(typeof(EditCloneDisplayProfileView51), typeof(EditCloneDisplayProfileViewModel51)) },
        };
    }
}
