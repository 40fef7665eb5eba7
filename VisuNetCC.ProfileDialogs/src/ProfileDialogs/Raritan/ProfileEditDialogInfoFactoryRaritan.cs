/*
 * Maps each Raritan profile version to its dialog view and view-model types. Only 1.0 and 1.1 use
 * v10, and every later key, 1.2 through 6.0, reuses v12.
 */
using System;
using System.Collections.Generic;
using VisuNetCC.ProfileDialogs.Common;
using VisuNetCC.ProfileDialogs.Raritan.v10;
using VisuNetCC.ProfileDialogs.Raritan.v12;

namespace VisuNetCC.ProfileDialogs.ProfileDialogs.Raritan
{
    class ProfileEditDialogInfoFactoryRaritan : ProfileEditDialogInfoInfoFactoryBase
    {
        /// <summary>
        /// The dictionary is built anew on each read of Map. Keys must be unique two-part Versions,
        /// since a repeated key throws ArgumentException and new Version(6, 0) does not match new
        /// Version(6, 0, 0).
        /// </summary>
        protected override IDictionary<Version, EditProfileDialogInfo> Map => new Dictionary<Version, EditProfileDialogInfo>()
        {
            { new Version(1, 0), new EditProfileDialogInfo(typeof(EditRaritanProfileView10), typeof(EditRaritanProfileViewModel10)) },
            { new Version(1, 1), new EditProfileDialogInfo(typeof(EditRaritanProfileView10), typeof(EditRaritanProfileViewModel10)) },
            { new Version(1, 2), new EditProfileDialogInfo(typeof(EditRaritanProfileView12), typeof(EditRaritanProfileViewModel12)) },
            { new Version(1, 3), new EditProfileDialogInfo(typeof(EditRaritanProfileView12), typeof(EditRaritanProfileViewModel12)) },
            { new Version(2, 0), new EditProfileDialogInfo(typeof(EditRaritanProfileView12), typeof(EditRaritanProfileViewModel12)) },
            { new Version(5, 0), new EditProfileDialogInfo(typeof(EditRaritanProfileView12), typeof(EditRaritanProfileViewModel12)) },
            { new Version(5, 1), new EditProfileDialogInfo(typeof(EditRaritanProfileView12), typeof(EditRaritanProfileViewModel12)) },
            { new Version(6, 0), new EditProfileDialogInfo(typeof(EditRaritanProfileView12), typeof(EditRaritanProfileViewModel12)) },
        };
    }
}
