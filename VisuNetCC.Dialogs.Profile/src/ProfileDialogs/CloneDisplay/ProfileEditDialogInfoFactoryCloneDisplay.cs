/*
 * Maps CloneDisplay profile versions to edit view and view model pairs: 1.0 and 1.1 use 10, 1.2
 * uses 12, 1.3 through 5.0 use 13, and 5.1 and 6.0 use 51.
 */
using System.Collections.Generic;
using System;
using VisuNetCC.Dialogs.Profile.Common;
using VisuNetCC.Dialogs.Profile.CloneDisplay.v10;
using VisuNetCC.Dialogs.Profile.CloneDisplay.v12;
using VisuNetCC.Dialogs.Profile.CloneDisplay.v13;
using VisuNetCC.Dialogs.Profile.CloneDisplay.v51;

namespace VisuNetCC.Dialogs.Profile.ProfileDialogs.CloneDisplay
{
	class ProfileEditDialogInfoFactoryCloneDisplay : ProfileEditDialogInfoInfoFactoryBase
	{
		/// <summary>
		/// Each access builds a new dictionary. Versions between entries, such as 3.0 or 5.2, have
		/// no key, and Version(5,1,0) does not equal the key Version(5,1).
		/// </summary>
		protected override IDictionary<Version, EditProfileDialogInfo> Map => new Dictionary<Version, EditProfileDialogInfo>
		{
			{new(1,0), new (typeof(EditCloneDisplayProfileView10),typeof(EditCloneDisplayProfileViewModel10))},
			{new(1,1), new (typeof(EditCloneDisplayProfileView10),typeof(EditCloneDisplayProfileViewModel10))},
			{new(1,2), new (typeof(EditCloneDisplayProfileView12),typeof(EditCloneDisplayProfileViewModel12))},
			{new(1,3), new (typeof(EditCloneDisplayProfileView13),typeof(EditCloneDisplayProfileViewModel13))},
			{new(2,0), new (typeof(EditCloneDisplayProfileView13),typeof(EditCloneDisplayProfileViewModel13))},
			{new(5,0), new (typeof(EditCloneDisplayProfileView13),typeof(EditCloneDisplayProfileViewModel13))},
			{new(5,1), new (typeof(EditCloneDisplayProfileView51),typeof(EditCloneDisplayProfileViewModel51))},
			{new(6,0), new (typeof(EditCloneDisplayProfileView51),typeof(EditCloneDisplayProfileViewModel51))},
		};
	}
}
