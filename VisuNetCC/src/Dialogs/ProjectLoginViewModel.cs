/*
 * Backs the project login dialog: on construction it resolves the database provider and loads
 * every user into AvailableUserNames, preselecting the first admin user. The user, password,
 * single sign-on text and file path are plain notifying properties bound by the view, and
 * UseUserNameAndPassword is always the inverse of UseSingleSignOn.
 */
using DevExpress.Mvvm;
using System.Collections.Generic;
using System.Linq;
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
        /// Maps user id to user name; the keys come from the database ids.
        /// </summary>
        public Dictionary<int, string> AvailableUserNames { get; } = new Dictionary<int, string>();

        public ProjectLoginViewModel()
        {
            dbProvider = IoC.Instance.Get<IDbProvider>();
            RefreshData();
        }

        public KeyValuePair<int, string> SelectedUser
        {
            get => this.selectedUser;
            set => this.SetProperty(ref this.selectedUser, value, nameof(SelectedUser));
        }
        public string Password
        {
            get => this.password;
            set => this.SetProperty(ref this.password, value, nameof(Password));
        }
        public string SingleSignOn
        {
            get => this.singleSignOn;
            set => this.SetProperty(ref this.singleSignOn, value, nameof(SingleSignOn));
        }
        public string FilePath
        {
            get => this.filePath;
            set => this.SetProperty(ref this.filePath, value, nameof(FilePath));
        }

        public bool UseSingleSignOn
        {
            get => this.useSingleSignOn;
            set
            {
                this.SetProperty(ref this.useSingleSignOn, value, nameof(UseSingleSignOn));
                // UseUserNameAndPassword is computed from this flag, so its change is announced
                // here too.
                this.RaisePropertyChanged(nameof(UseUserNameAndPassword));
            }
        }

        public bool UseUserNameAndPassword => !this.UseSingleSignOn;

        public bool ShowSso
        {
            get => this.showSso;
            set => this.SetProperty(ref this.showSso, value, nameof(ShowSso));
        }

        public void RefreshData()
        {
            // Cleared first so a repeated call rebuilds the list rather than adding to it.
            this.AvailableUserNames.Clear();
            try
            {
                List<UserModel> users = new List<UserModel>();
                using (Db.Db db = this.dbProvider.GetDb())
                {
                    // Users are copied into a list so the database context can be disposed before
                    // the dictionary is filled.
                    users = db.Users.ToList();
                }
                foreach (UserModel user in users)
                {
                    this.AvailableUserNames.Add(user.Id, user.UserName);
                }

                // If no user is an admin, First throws and the catch below logs it, leaving the
                // names loaded but SelectedUser unchanged; a repeated id makes Add throw in the
                // same way.
                UserModel firstAdminUser = users.First(x => x.IsAdminUser);
                SelectedUser = AvailableUserNames.First(x => x.Key == firstAdminUser.Id);

            }
            catch (System.Exception e)
            {
                Log.Error(this, "Could not reach db.", e);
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
