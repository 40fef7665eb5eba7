/*
 * Adds a bindable UserName that raises PropertyChanged on change. It is mapped as a CSV column
 * because it lacks [Ignore].
 */
namespace VisuNetCC.DataTypes.CredentialItems
{
    public class UserNameCredentialItem : CredentialItem
    {
        public UserNameCredentialItem()
        {
        }
        private string userName;
        public string UserName
        {
            get => userName;
            set => SetProperty(ref userName, value, nameof(UserName));
        }
    }
}
