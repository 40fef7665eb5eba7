/*
 * Maps each RDP profile version to its dialog view and view-model types. Versions 1.0 and 1.1 use
 * v10, 1.2 through 5.0 use v12, 5.1 alone uses v51, and 5.2 and 6.0 use v52.
 */
using System;
using System.Collections.Generic;
using VisuNetCC.ProfileDialogs.Common;
using VisuNetCC.ProfileDialogs.RDP.v10;
using VisuNetCC.ProfileDialogs.RDP.v12;
using VisuNetCC.ProfileDialogs.RDP.v51;
using VisuNetCC.ProfileDialogs.RDP.v52;

namespace VisuNetCC.ProfileDialogs.ProfileDialogs.RDP
{
    class ProfileEditDialogInfoFactoryRdp : ProfileEditDialogInfoInfoFactoryBase
    {
        /// <summary>
        /// A fresh dictionary is built on every read of Map. Adding a version therefore means one
        /// more initializer line with a key not already present, or the read throws
        /// ArgumentException. Keys are two-part, so new Version(5, 2) does not match new Version(5,
        /// 2, 0).
        /// </summary>
        protected override IDictionary<Version, EditProfileDialogInfo> Map => new Dictionary<Version, EditProfileDialogInfo>()
        {
            { new Version(1, 0), new EditProfileDialogInfo(typeof(EditRdpProfileView10), typeof(EditRdpProfileViewModel10)) },
            { new Version(1, 1), new EditProfileDialogInfo(typeof(EditRdpProfileView10), typeof(EditRdpProfileViewModel10)) },
            { new Version(1, 2), new EditProfileDialogInfo(typeof(EditRdpProfileView12), typeof(EditRdpProfileViewModel12)) },
            { new Version(1, 3), new EditProfileDialogInfo(typeof(EditRdpProfileView12), typeof(EditRdpProfileViewModel12)) },
            { new Version(2, 0), new EditProfileDialogInfo(typeof(EditRdpProfileView12), typeof(EditRdpProfileViewModel12)) },
            { new Version(5, 0), new EditProfileDialogInfo(typeof(EditRdpProfileView12), typeof(EditRdpProfileViewModel12)) },

            { new Version(5, 1), new EditProfileDialogInfo(typeof(EditRdpProfileView51), typeof(EditRdpProfileViewModel51)) },

            { new Version(5, 2), new EditProfileDialogInfo(typeof(EditRdpProfileView52), typeof(EditRdpProfileViewModel52)) },
            { new Version(6, 0), new EditProfileDialogInfo(typeof(EditRdpProfileView52), typeof(EditRdpProfileViewModel52)) },
        };
    }
}
