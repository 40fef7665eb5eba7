/*
 * Maps DRDC profile versions to edit view and view model pairs: 1.0 and 1.1 use 10, 1.2 and 1.3
 * use 12, and 2.0, 5.0 and 6.0 use 20.
 */
using System.Collections.Generic;
using System;
using VisuNetCC.Dialogs.Profile.Common;
using VisuNetCC.Dialogs.Profile.DRDC.v10;
using VisuNetCC.Dialogs.Profile.DRDC.v12;
using VisuNetCC.Dialogs.Profile.DRDC.v20;

namespace VisuNetCC.Dialogs.Profile.ProfileDialogs.DRDC
{
	class ProfileEditDialogInfoFactoryDrdc : ProfileEditDialogInfoInfoFactoryBase
	{
		/// <summary>
		/// Rebuilt on every access. The keys are two-part Versions, so a lookup must give only
		/// major and minor to match.
		/// </summary>
		protected override IDictionary<Version, EditProfileDialogInfo> Map => new Dictionary<Version, EditProfileDialogInfo>
		{
			{new(1,0), new (typeof(EditDrdcProfileView10),typeof(EditDrdcProfileViewModel10))},
			{new(1,1), new (typeof(EditDrdcProfileView10),typeof(EditDrdcProfileViewModel10))},
			{new(1,2), new (typeof(EditDrdcProfileView12),typeof(EditDrdcProfileViewModel12))},
			{new(1,3), new (typeof(EditDrdcProfileView12),typeof(EditDrdcProfileViewModel12))},
			{new(2,0), new (typeof(EditDrdcProfileView20),typeof(EditDrdcProfileViewModel20))},
			{new(5,0), new (typeof(EditDrdcProfileView20),typeof(EditDrdcProfileViewModel20))},
			{new(6,0), new (typeof(EditDrdcProfileView20),typeof(EditDrdcProfileViewModel20))},
		};
	}
}
