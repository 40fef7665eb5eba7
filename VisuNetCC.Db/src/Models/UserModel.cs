/*
 * Holds a user record with sign-on settings, a password string and its parent group, and gives
 * UserType a converter whose base class receives the Enums resource manager, just as LicenseType's
 * converter does.
 */
using VisuNetCC4.Shared.Localization;

namespace VisuNetCC.Db.Models
{
    public class UserModel
    {
        public int            Id                     { get; set; }
        public string         UserName               { get; set; }
        public bool           IsAdminUser            { get; set; }
        public bool           IsUsingSingleSignOn    { get; set; }
        public string         SingleSignOnName       { get; set; }
        public UserType       UserType               { get; set; }
        public string         HashedPassword         { get; set; }
        /// <summary>
        /// Holds a UserGroupModel reference, not a group Id, and is null until a caller sets it.
        /// </summary>
        public UserGroupModel ParentGroup            { get; set; }

    }

    internal class UserTypeConverter : EnumLocalizerTypeConverterBase<UserType>
    {
        protected override System.Resources.ResourceManager ResourceManager =>
            Properties.Enums.ResourceManager;
    }
}
