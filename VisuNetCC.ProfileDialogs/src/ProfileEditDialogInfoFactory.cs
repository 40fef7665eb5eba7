/*
 * Picks the edit-dialog description for a profile item. It looks up a per-profile-type factory by
 * the item's runtime type, parses the referenced profile's assembly version, and lets that factory
 * choose by version. A failed step logs a warning and yields null rather than throwing.
 */
namespace VisuNetCC.ProfileDialogs
{
	using System;
	using System.Collections.Generic;
	using ProfileDialogs.Chrome;
	using ProfileDialogs.CloneDisplay;
	using Common;
	using ProfileDialogs.DRDC;
	using ProfileDialogs.Internet_Explorer;
	using ProfileDialogs.Raritan;
	using ProfileDialogs.RDP;
	using ProfileDialogs.VNC;
	using Infrastructure;
	using Views.RMDevices.DataTypes;

	public static class ProfileEditDialogInfoFactory
	{
		/// <summary>
		/// Keys are exact runtime types, because the lookup uses GetType(). A subclass of one of
		/// these profile types therefore finds no factory.
		/// </summary>
		private static readonly IDictionary<Type, IProfileEditDialogInfoFactory> ProfileTypeToFactoryMapping =
			new Dictionary<Type, IProfileEditDialogInfoFactory> {
				{typeof(ProfileItemChrome), new ProfileEditDialogInfoFactoryChrome()},
				{typeof(ProfileItemCloneDisplay), new ProfileEditDialogInfoFactoryCloneDisplay()},
				{typeof(ProfileItemDrdc), new ProfileEditDialogInfoFactoryDrdc()},
				{typeof(ProfileItemIE), new ProfileEditDialogInfoFactoryIE()},
				{typeof(ProfileItemRaritanKvm), new ProfileEditDialogInfoFactoryRaritan()},
				{typeof(ProfileItemRdp), new ProfileEditDialogInfoFactoryRdp()},
				{typeof(ProfileItemVnc), new ProfileEditDialogInfoFactoryVnc()}
			};

		/// <summary>
		/// Returns null when no factory exists for the type or the version string can't be parsed.
		/// A null profile throws at the first GetType() call.
		/// </summary>
		public static EditProfileDialogInfo GetDialogTypeAndViewModelForProfileItem(ProfileItem profile)
		{
			if (!ProfileTypeToFactoryMapping.ContainsKey(profile.GetType()))
			{
				Log.Warn(typeof(ProfileEditDialogInfoFactory), "Could not find the editor factory for this profile.");
				return null;
			}

			// Version.TryParse needs at least major and minor parts. For example, "2.1" parses,
			// but "2" or a non-numeric string fails and leads to the null return below.
			if (!Version.TryParse(profile.ReferencedProfile.AssemblyVersion, out var version))
			{
				Log.Warn(typeof(ProfileEditDialogInfoFactory), $"Could not parse assembly version: {profile?.ReferencedProfile?.AssemblyVersion}");
				return null;
			}

			// The chosen factory can still return null when it has no dialog for that version.
			return ProfileTypeToFactoryMapping[profile.GetType()].GetDialogInfoProfileItem(version);
		}
	}
}
