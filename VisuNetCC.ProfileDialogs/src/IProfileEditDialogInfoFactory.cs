/*
 * Declares the lookup that returns the edit dialog information for a given profile assembly
 * version.
 */
using System;

using VisuNetCC.ProfileDialogs.Common;

namespace VisuNetCC.ProfileDialogs
{
    internal interface IProfileEditDialogInfoFactory
    {
        EditProfileDialogInfo GetDialogInfoProfileItem(Version profileAssemblyVersion);
    }
}
