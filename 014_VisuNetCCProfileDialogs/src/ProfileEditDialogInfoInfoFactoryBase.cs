namespace VisuNetCC.ProfileDialogs
{
	using System;
	using System.Collections.Generic;
	using Common;

	abstract class ProfileEditDialogInfoInfoFactoryBase : IProfileEditDialogInfoFactory
	{
		protected virtual IDictionary<Version, EditProfileDialogInfo> Map { get; }

		public EditProfileDialogInfo GetDialogInfoProfileItem(Version profileAssemblyVersion)
		{
			var matchingDialogDefinition = Map[new Version(profileAssemblyVersion.Major, profileAssemblyVersion.Minor)];
			return matchingDialogDefinition;
		}
	}
}
