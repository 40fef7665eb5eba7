/*
 * Backs a dialog in which the signed-in user changes their own password. On construction it looks
 * up the current user in the database and decides whether the old password must be typed: not when
 * the stored hash equals the hash of an empty string, otherwise yes, including when the lookup
 * fails. Each password setter re-raises the derived validation properties so bound views stay
 * current.
 */
using DevExpress.Mvvm;
using System;
using System.Linq;
using VisuNetCC.Db;
using VisuNetCC.Db.Interfaces;
using VisuNetCC.Db.Models;
using VisuNetCC.Infrastructure;
using VisuNetCC.Infrastructure.Interfaces;
using VisuNetCC.Localization.Interfaces;
using VisuNetCC.Wizards.GlobalAdministratorsWizard.Handlers;
using VisuNetCC4.Shared.Services;

namespace VisuNetCC.Views.UserManagement
{
    public class ChangeOwnPasswordDialogViewModel : ViewModelBase, IDbDataAware
    {
        #region Data

        /// <summary>
        /// Both services are resolved from the IoC container as field initializers, so they exist
        /// before the constructor body calls RefreshData.
        /// </summary>
        private readonly IPrivilegeService privilegesService = IoC.Instance.Get<IPrivilegeService>();
        private readonly IDbProvider dbProvider = IoC.Instance.Get<IDbProvider>();

        /// <summary>
        /// All three start empty, so a fresh dialog reports HasErrors as true through the empty
        /// Password1 until the user types.
        /// </summary>
        private string currentPassword = string.Empty;
        private string password1 = string.Empty;
        private string password2 = string.Empty;

        #endregion Data

        public ChangeOwnPasswordDialogViewModel()
        {
            this.RefreshData();
        }

        #region Properties

        /// <summary>
        /// UserId of the user modified
        /// </summary>
        public int UserId { get; set; }

        /// <summary>
        /// Current password of the user
        /// </summary>
        public string CurrentPassword { get => this.currentPassword; set { this.SetProperty(ref this.currentPassword, value, () => this.CurrentPassword); this.RaiseComputedPropertiesChanged(); } }

        /// <summary>
        /// Password
        /// </summary>
        public string Password1 { get => this.password1; set { this.SetProperty(ref this.password1, value, () => this.Password1); this.RaiseComputedPropertiesChanged(); } }

        /// <summary>
        /// Repeated password
        /// </summary>
        public string Password2 { get => this.password2; set { this.SetProperty(ref this.password2, value, () => this.Password2); this.RaiseComputedPropertiesChanged(); } }

        /// <summary>
        /// Password validation
        /// </summary>
        public bool HasErrors => !this.PasswordsMatch || (this.RequiresEnteringOldPassword && string.IsNullOrEmpty(this.CurrentPassword) || string.IsNullOrEmpty(this.Password1));

        /// <summary>
        /// Check if current password is needed. It should not be needed for the default password.
        /// </summary>
        public bool RequiresEnteringOldPassword { get; private set; }

        /// <summary>
        /// Validation for password match
        /// </summary>
        public bool PasswordsMatch => this.Password1 == this.Password2;

        #endregion Properties

        /// <summary>
        /// HasErrors and PasswordsMatch are computed from the password fields and raise nothing
        /// themselves, so every setter calls this. Since &amp;&amp; binds tighter than ||,
        /// HasErrors is true on a mismatch, on an empty Password1, or on an empty CurrentPassword
        /// while the old password is required; with "abc" in both new boxes and no old password
        /// required it turns false.
        /// </summary>
        private void RaiseComputedPropertiesChanged()
        {
            this.RaisePropertyChanged(() => RequiresEnteringOldPassword);
            this.RaisePropertyChanged(() => HasErrors);
            this.RaisePropertyChanged(() => PasswordsMatch);
        }

        public void RefreshData()
        {
            // The hash of an empty string marks the default password; a user still holding it may
            // set a new one without entering the old one.
            var defaultPasswordHash = PasswordHashingService.HashPassword(string.Empty);
            // UserId is replaced with the signed-in user on each refresh, so a value set from
            // outside does not survive it.
            this.UserId = this.privilegesService.CurrentUserId;
            try
            {
                UserModel user = null;
                // The context is disposed right after the lookup; only the loaded UserModel is
                // used afterwards.
                using (var db = this.dbProvider.GetDb())
                {
                    // First throws when no user matches, which sends control to the catch block.
                    user = db.Users.First(x => x.Id == this.UserId);
                }
                if (user == null)
                {
                    this.RequiresEnteringOldPassword = true;
                }
                else
                {
                    if (String.Equals(defaultPasswordHash, user.HashedPassword))
                    {
                        this.RequiresEnteringOldPassword = false;
                    }
                    else
                    {
                        this.RequiresEnteringOldPassword = true;
                    }
                }
            }
            catch (Exception e)
            {
                // Any failure here is logged and the dialog falls back to requiring the old
                // password.
                Log.Error(this, "Could not access the db.", e);
                this.RequiresEnteringOldPassword = true;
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
