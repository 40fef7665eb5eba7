/*
 * Holds the login form state for a project: a user chosen from those in the database, a password,
 * and an optional single sign-on mode. The constructor resolves the database provider from the IoC
 * container and fills AvailableUserNames at once through RefreshData, which also preselects the
 * first admin user. Each property raises change notices through SetProperty. UseSingleSignOn also
 * notifies its negated twin UseUserNameAndPassword, so controls bound to either flag switch
 * together.
 */
using System.Collections.Generic;
using System.Linq;
using DevExpress.Mvvm;
using VisuNetCC.Db;
using VisuNetCC.Db.Interfaces;
using VisuNetCC.Db.Models;
using VisuNetCC.Infrastructure;

namespace VisuNetCC.Dialogs
{
    public class ProjectLoginViewModel : ViewModelBase, IDbDataAware
    {
        private readonly IDbProvider dbProvider;

        private KeyValuePair<int, string> selectedUser;

        private string password;

        private string singleSignOn;

        private string filePath;

        private bool useSingleSignOn;

        private bool showSso;

        /// <summary>
        /// Keyed by user id; RefreshData clears and refills this same instance.
        /// </summary>
        public Dictionary<int, string> AvailableUserNames { get; } = new Dictionary<int, string>();

        public ProjectLoginViewModel()
        {
            this.dbProvider = Infrastructure.IoC.Instance.Get<IDbProvider>();
            this.RefreshData();
        }

        public KeyValuePair<int, string> SelectedUser
        {
            get => selectedUser;

            set => SetProperty(ref selectedUser, value, () => SelectedUser);
        }

        public string Password
        {
            get => password;

            set => SetProperty(ref password, value, () => Password);
        }

        public string SingleSignOn
        {
            get => singleSignOn;
            set => SetProperty(ref singleSignOn, value, () => SingleSignOn);
        }

        public string FilePath
        {
            get => filePath;
            set => SetProperty(ref filePath, value, () => FilePath);
        }

        public bool UseSingleSignOn
        {
            get => useSingleSignOn;

            set
            {
                SetProperty(ref useSingleSignOn, value, () => UseSingleSignOn);
                RaisePropertyChanged(nameof(UseUserNameAndPassword));
            }
        }

        public bool UseUserNameAndPassword => !UseSingleSignOn;

        public bool ShowSso
        {
            get => showSso;
            set => SetProperty(ref showSso, value, () => ShowSso);
        }

        public void RefreshData()
        {
            // Clearing first means a failed read leaves the list empty instead of stale.
            this.AvailableUserNames.Clear();
            try
            {
                List<UserModel> userModelList = new List<UserModel>();
                // The db is disposed as soon as the users are copied into the list, which is then
                // used outside it.
                using (Db.Db db = this.dbProvider.GetDb())
                {
                    userModelList = db.Users.ToList();
                }

                foreach (UserModel userModel in userModelList)
                {
                    // Add throws on a duplicate id; the catch below takes it, leaving the list
                    // partly filled.
                    this.AvailableUserNames.Add(userModel.Id, userModel.UserName);
                }

                // First throws when no user is an admin. The catch then logs it, the list stays
                // filled, and SelectedUser keeps its previous value.
                UserModel firstAdminUser = userModelList.First(x => x.IsAdminUser);
                this.SelectedUser = this.AvailableUserNames.First(x => x.Key.Equals(firstAdminUser.Id));
            }
            catch (System.Exception exception) 
            {
                // Every failure, not only a lost connection, is logged with this message and
                // swallowed.
                Log.Error(this, "Could not reach db.", exception);
            }
        }
        
        public void RegisterMessages()
        {
        }

        public void UnregisterMessages()
        {
        }


    }
}
