/*
 * Lets a per-profile-type factory find its dialog description by version. Each subclass supplies a
 * table keyed by Major.Minor, and the lookup trims the incoming version to those two parts before
 * searching.
 */
namespace VisuNetCC.ProfileDialogs
{
	using System;
	using System.Collections.Generic;
	using Common;

	abstract class ProfileEditDialogInfoInfoFactoryBase : IProfileEditDialogInfoFactory
	{
		/// <summary>
		/// Subclasses must override this. The base getter has no initializer and returns null,
		/// which would make TryGetValue throw.
		/// </summary>
		protected virtual IDictionary<Version, EditProfileDialogInfo> Map { get; }

		public EditProfileDialogInfo GetDialogInfoProfileItem(Version profileAssemblyVersion)
		{
			EditProfileDialogInfo matchingDialogDefinition;
			Map.TryGetValue(new Version(profileAssemblyVersion.Major, profileAssemblyVersion.Minor), out matchingDialogDefinition);
			return matchingDialogDefinition;
		}
	}
}
