/*
 * View model for a dialog in which the signed-in user changes their own password. The constructor
 * resolves the privilege service and database provider from the IoC container and then calls
 * RefreshData. RefreshData looks up the current user to decide whether the old password must be
 * typed in. Each password setter re-raises the computed validation properties so the bound view
 * re-evaluates them on every keystroke.
 */
using System;
using System.Linq;
using DevExpress.Mvvm;
using VisuNetCC.Db.Interfaces;
using VisuNetCC.Infrastructure;
using VisuNetCC.Infrastructure.Interfaces;
using VisuNetCC4.Shared.Services;

namespace VisuNetCC.Views.UserManagement;

public class ChangeOwnPasswordDialogViewModel : ViewModelBase, IDbDataAware {
    private readonly IPrivilegeService privilegesService;
    private readonly IDbProvider       dbProvider;

    private string currentPassword = String.Empty;
    private string password1       = String.Empty;
    private string password2       = String.Empty;

    public ChangeOwnPasswordDialogViewModel() {
        this.privilegesService = IoC.Instance.Get<IPrivilegeService>();
        this.dbProvider        = IoC.Instance.Get<IDbProvider>();
        RefreshData();
    }

    public Int32 UserId {
        get; set;
    }

    public String CurrentPassword {
        get => this.currentPassword;
        set {
            SetProperty(ref this.currentPassword, value, nameof(CurrentPassword));
            RaiseComputedPropertiesChanged();
        }
    }

    public String Password1 {
        get => this.password1;
        set {
            SetProperty(ref this.password1, value, nameof(Password1));
            RaiseComputedPropertiesChanged();
        }
    }

    public String Password2 {
        get => this.password2;
        set {
            SetProperty(ref this.password2, value, nameof(Password2));
            RaiseComputedPropertiesChanged();
        }
    }

    /// <summary>
    /// True when the new passwords differ, the new password is empty, or the old password is
    /// required but empty; e.g. Password1 "a", Password2 "a", old password not required gives
    /// false.
    /// </summary>
    public Boolean HasErrors
        => !PasswordsMatch || (RequiresEnteringOldPassword && String.IsNullOrEmpty(CurrentPassword)) || String.IsNullOrEmpty(Password1);

    public Boolean RequiresEnteringOldPassword {
        get; private set;
    }

    public Boolean PasswordsMatch
        => Password1 == Password2;

    /// <summary>
    /// Computed properties have no setters of their own, so their change notifications are raised
    /// from each input setter.
    /// </summary>
    private void RaiseComputedPropertiesChanged() {
        RaisePropertyChanged(nameof(RequiresEnteringOldPassword));
        RaisePropertyChanged(nameof(HasErrors));
        RaisePropertyChanged(nameof(PasswordsMatch));
    }

    public void RefreshData() {
        // The stored hash is compared with this hash of an empty string to detect a user who has
        // no password yet.
        String emptyHash = PasswordHashingService.HashPassword(String.Empty);

        // Retrieve the userid from the credentials service
        this.UserId = this.privilegesService.CurrentUserId;

        // Retrieve the cuurent users from the db
        try {
            using var  db   = this.dbProvider.GetDb();
            var user = db.Users.FirstOrDefault(x => x.Id == UserId);

            // A user that cannot be found keeps the old-password field required.
            if (user == null) {
                RequiresEnteringOldPassword = true;
                return;
            }

            // The static String.Equals returns false rather than throwing when the stored hash is
            // null.
            if (String.Equals(emptyHash, user.HashedPassword)) {
                RequiresEnteringOldPassword = false;
                return;
            }
            RequiresEnteringOldPassword = true;
        } catch (Exception ex) {
            // Any database failure is logged and the old password stays required.
            Log.Error(this, "Could not access the db.", ex);
            RequiresEnteringOldPassword = true;
        }
    }

    public void RegisterMessages() {
    }

    public void UnregisterMessages() {
    }
}
