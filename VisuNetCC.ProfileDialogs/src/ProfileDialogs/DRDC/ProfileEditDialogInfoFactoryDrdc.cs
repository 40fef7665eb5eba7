/*
 * Maps each DRDC profile version to its dialog view and view-model types. Versions 1.0 and 1.1 use
 * v10, 1.2 and 1.3 use v12, and 2.0, 5.0 and 6.0 use v20. There is no key for 5.1.
 */
using System;
using System.Collections.Generic;
using VisuNetCC.ProfileDialogs.Common;
using VisuNetCC.ProfileDialogs.DRDC.v10;
using VisuNetCC.ProfileDialogs.DRDC.v12;
using VisuNetCC.ProfileDialogs.DRDC.v20;

namespace VisuNetCC.ProfileDialogs.ProfileDialogs.DRDC
{
    class ProfileEditDialogInfoFactoryDrdc : ProfileEditDialogInfoInfoFactoryBase
    {
        /// <summary>
        /// Map is rebuilt on each read. Its keys are two-part Versions, which compare unequal to
        /// three- or four-part Versions with the same leading numbers.
        /// </summary>
        protected override IDictionary<Version, EditProfileDialogInfo> Map => new Dictionary<Version, EditProfileDialogInfo>()
        {
            { new Version(1, 0), new EditProfileDialogInfo(typeof(EditDrdcProfileView10), typeof(EditDrdcProfileViewModel10)) },
            { new Version(1, 1), new EditProfileDialogInfo(typeof(EditDrdcProfileView10), typeof(EditDrdcProfileViewModel10)) },
            { new Version(1, 2), new EditProfileDialogInfo(typeof(EditDrdcProfileView12), typeof(EditDrdcProfileViewModel12)) },
            { new Version(1, 3), new EditProfileDialogInfo(typeof(EditDrdcProfileView12), typeof(EditDrdcProfileViewModel12)) },
            { new Version(2, 0), new EditProfileDialogInfo(typeof(EditDrdcProfileView20), typeof(EditDrdcProfileViewModel20)) },
            { new Version(5, 0), new EditProfileDialogInfo(typeof(EditDrdcProfileView20), typeof(EditDrdcProfileViewModel20)) },
            { new Version(6, 0), new EditProfileDialogInfo(typeof(EditDrdcProfileView20), typeof(EditDrdcProfileViewModel20)) },
        };
    }
}
