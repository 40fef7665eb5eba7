/*
 * User levels offered by the generic app editor, with a type converter that passes the RMShell6
 * Enums resources and the "UserEnum" prefix to the shared localizing base converter.
 */
using System.ComponentModel;
using VisuNetCC4.Shared.Localization;
using VisuNetCC.Resources;
using RMShell6 = VisuNetCC.Resources.RMShell6;

namespace VisuNetCC.Dialogs.App.AppDialogs.GenericApp.v60
{
    [TypeConverter(typeof(UserEnumConverter))]
    public enum UserEnum
    {
        Operator = 1,
        Administrator = 3,
    }

    internal class UserEnumConverter : EnumLocalizerTypeConverterBase<UserEnum>
    {
        protected override System.Resources.ResourceManager ResourceManager => RMShell6.Enums.ResourceManager;

        protected override string Prefix => nameof(UserEnum);
    }
}
