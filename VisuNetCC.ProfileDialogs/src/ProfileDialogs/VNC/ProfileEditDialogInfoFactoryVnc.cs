/*
 * Maps each VNC profile version to its dialog view and view-model types. Versions 1.0 and 1.1 use
 * v10, 1.2 uses v12, and every key from 1.3 through 6.0, including 5.1, uses v13.
 */
using System;
using System.Collections.Generic;
using VisuNetCC.ProfileDialogs.CloneDisplay.v10;
using VisuNetCC.ProfileDialogs.CloneDisplay.v12;
using VisuNetCC.ProfileDialogs.CloneDisplay.v13;
using VisuNetCC.ProfileDialogs.Common;
using VisuNetCC.ProfileDialogs.VNC.v10;
using VisuNetCC.ProfileDialogs.VNC.v12;
using VisuNetCC.ProfileDialogs.VNC.v13;

namespace VisuNetCC.ProfileDialogs.ProfileDialogs.VNC
{
    class ProfileEditDialogInfoFactoryVnc : ProfileEditDialogInfoInfoFactoryBase
    {
        /// <summary>
        /// Each read of Map builds a new dictionary, so a duplicate key would make the getter throw
        /// ArgumentException. Lookups match only two-part Versions, because new Version(1, 3) and
        /// new Version(1, 3, 0) are not equal.
        /// </summary>
        protected override IDictionary<Version, EditProfileDialogInfo> Map => new Dictionary<Version, EditProfileDialogInfo>()
        {
            { new Version(1, 0), new EditProfileDialogInfo(typeof(EditVncProfileView10), typeof(EditVncProfileViewModel10)) },
            { new Version(1, 1), new EditProfileDialogInfo(typeof(EditVncProfileView10), typeof(EditVncProfileViewModel10)) },
            { new Version(1, 2), new EditProfileDialogInfo(typeof(EditVncProfileView12), typeof(EditVncProfileViewModel12)) },
            { new Version(1, 3), new EditProfileDialogInfo(typeof(EditVncProfileView13), typeof(EditVncProfileViewModel13)) },
            { new Version(2, 0), new EditProfileDialogInfo(typeof(EditVncProfileView13), typeof(EditVncProfileViewModel13)) },
            { new Version(5, 0), new EditProfileDialogInfo(typeof(EditVncProfileView13), typeof(EditVncProfileViewModel13)) },
            { new Version(5, 1), new EditProfileDialogInfo(typeof(EditVncProfileView13), typeof(EditVncProfileViewModel13)) },
            { new Version(6, 0), new EditProfileDialogInfo(typeof(EditVncProfileView13), typeof(EditVncProfileViewModel13)) },
        };
    }
}
