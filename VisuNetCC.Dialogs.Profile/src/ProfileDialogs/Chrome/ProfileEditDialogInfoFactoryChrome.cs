/*
 * Maps Chrome profile versions to their edit view and view model: 1.0 and 1.1 use the 10 pair, 1.2
 * through 6.0 the 12 pair, and 6.1 the 61 pair.
 */
using System;
using System.Collections.Generic;
using VisuNetCC.Dialogs.Profile.Chrome.v10;
using VisuNetCC.Dialogs.Profile.Chrome.v12;
using VisuNetCC.Dialogs.Profile.Chrome.v61;
using VisuNetCC.Dialogs.Profile.Common;

namespace VisuNetCC.Dialogs.Profile.ProfileDialogs.Chrome
{
	class ProfileEditDialogInfoFactoryChrome:ProfileEditDialogInfoInfoFactoryBase
	{
		/// <summary>
		/// A new dictionary is built on each access, and a duplicate key would throw here. Two-part
		/// Version keys have build and revision -1, so they equal only versions that also have two
		/// parts.
		/// </summary>
		protected override IDictionary<Version, EditProfileDialogInfo> Map => new Dictionary<Version, EditProfileDialogInfo>
		{
			{new(1,0),new (typeof(EditChromeProfileView10), typeof(EditChromeProfileViewModel10))},
			{new(1,1),new (typeof(EditChromeProfileView10), typeof(EditChromeProfileViewModel10))},
			{new(1,2),new (typeof(EditChromeProfileView12), typeof(EditChromeProfileViewModel12))},
			{new(1,3),new (typeof(EditChromeProfileView12), typeof(EditChromeProfileViewModel12))},
			{new(2,0),new (typeof(EditChromeProfileView12), typeof(EditChromeProfileViewModel12))},
			{new(5,0),new (typeof(EditChromeProfileView12), typeof(EditChromeProfileViewModel12))},
			{new(6,0),new (typeof(EditChromeProfileView12), typeof(EditChromeProfileViewModel12))},
			{new(6,1),new (typeof(EditChromeProfileView61), typeof(EditChromeProfileViewModel61))},
		};
	}
}
