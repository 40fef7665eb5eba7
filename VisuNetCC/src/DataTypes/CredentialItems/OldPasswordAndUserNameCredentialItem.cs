/*
 * Adds a bindable OldPassword to the user-name credential row. It has no [Ignore], so it is mapped
 * like the inherited columns.
 */
namespace VisuNetCC.DataTypes.CredentialItems
{
    public class OldPasswordAndUserNameCredentialItem : UserNameCredentialItem
    {
        public OldPasswordAndUserNameCredentialItem()
        {
        }
        private string oldPassword;
        public string OldPassword
        {
            get => oldPassword;
            set => SetProperty(ref oldPassword, value, nameof(OldPassword));
        }
    }
}
