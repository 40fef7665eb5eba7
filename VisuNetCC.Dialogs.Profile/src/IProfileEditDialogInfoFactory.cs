/*
 * Chooses the edit dialog info that matches a profile assembly version.
 */
using System;
using VisuNetCC.Dialogs.Profile.Common;

namespace VisuNetCC.Dialogs.Profile
{
	interface IProfileEditDialogInfoFactory
	{
		EditProfileDialogInfo GetDialogInfoProfileItem(Version profileAssemblyVersion);
	}
}
