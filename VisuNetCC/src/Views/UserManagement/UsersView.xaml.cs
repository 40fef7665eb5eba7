/*
 * Edits one user record in place, through a WPF control and its view model. UsersViewModel wraps a
 * single BindableUserModel: each editable property writes straight through to it and raises change
 * notification only when the value really differs. Create supplies the privilege service and the
 * full user list that the uniqueness checks need. CreateForDesignTime leaves both null, so edit
 * rights and validation need the Create path. Edit and delete rights are read from the privilege
 * service on each access, and validation errors are computed on demand from the current values
 * rather than stored.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Controls;

using DevExpress.Mvvm;
using DevExpress.Mvvm.DataAnnotations;
using DevExpress.Mvvm.POCO;
using VisuNetCC.DataTypes;
using VisuNetCC.Db.Models;
using VisuNetCC.Infrastructure.Interfaces;
using VisuNetCC.Infrastructure.DataTypes;
using VisuNetCC.Dialogs;
using VisuNetCC.Properties;
using VisuNetCC4.Shared.Services;

namespace VisuNetCC.Views.UserManagement
{
    public partial class UsersView : UserControl
    {
        public UsersView()
        {
            InitializeComponent();
        }
    }

    /// <summary>
    /// Built through ViewModelSource, so the Command-marked method becomes a bindable command and,
    /// by the POCO naming convention, CanChangePassword serves as its CanExecute.
    /// </summary>
    [POCOViewModel]
    public class UsersViewModel: NavigationViewModelBase, INotifyDataErrorInfo
    {
        /// <summary>
        /// The full user list, which can include the edited user; OtherUsers filters that user out
        /// by Id before the uniqueness checks. Null at design time.
        /// </summary>
        private readonly IEnumerable<BindableUserModel> users;
        /// <summary>
        /// The user being edited; edits change this object directly, with no copy and no rollback.
        /// </summary>
        private readonly BindableUserModel referencedUser;
        private readonly IPrivilegeService privilegeService;

        public static UsersViewModel Create(IPrivilegeService privilegeService, IEnumerable<BindableUserModel> users, BindableUserModel referencedUser)
        {
            // Created through ViewModelSource rather than new, so POCO features such as GetService
            // and generated commands work.
            return ViewModelSource.Create(() => new UsersViewModel(privilegeService, users, referencedUser, false));
        }

        public static UsersViewModel CreateForDesignTime(BindableUserModel referencedUser)
        {
            // Only the referenced user is set; the service and the user list stay null.
            return ViewModelSource.Create(() => new UsersViewModel(null, null, referencedUser, true));
        }

        protected UsersViewModel(IPrivilegeService privilegeService, IEnumerable<BindableUserModel> users, BindableUserModel referencedUser, bool designTime)
        {
            this.referencedUser = referencedUser;

            // The early return at design time leaves users and privilegeService unset.
            if (designTime)
            {
                return;
            }

            this.users = users;
            this.privilegeService = privilegeService;
        }

        #region pocovm properties

        public BindableUserModel ReferencedUser
        {
            get { return referencedUser; }
        }

        public string UserName
        {
            get { return referencedUser.UserName; }
            set
            {
                // Skips both the write and the notification when the value is unchanged, which
                // avoids redundant PropertyChanged events.
                if(value != UserName)
                {
                    referencedUser.UserName = value;
                    RaisePropertyChanged(nameof(UserName));
                }
            }
        }

        public string SingleSignOnName
        {
            get { return referencedUser.SingleSignOnName; }
            set
            {
                if (value != SingleSignOnName)
                {
                    referencedUser.SingleSignOnName = value;
                    RaisePropertyChanged(nameof(SingleSignOnName));
                }
            }
        }

        public bool IsAdminUser
        {
            get { return this.referencedUser.IsAdminUser; } 
        }

        public int UserGroupId 
        { 
            // Exposes the model's ParentGroupId under a different name; the setter follows the
            // same change-only pattern.
            get => referencedUser.ParentGroupId; 
            set
            {
                if(value != UserGroupId)
                {
                    referencedUser.ParentGroupId = value;
                    RaisePropertyChanged(nameof(UserGroupId));
                }
            }
        }

        public bool CanEdit
        {
            get
            {
                return privilegeService.HasPrivilege(Privilege.UserManagement);
            }
        }

        public bool FieldsAreReadOnly
        {
            get { return !CanEdit; }
        }

        public bool CanDelete
        {
            get
            {
                // All three conditions must hold, so a privileged operator still gets false for
                // their own account (Id equals CurrentUserId) or for any admin user.
                return privilegeService.HasPrivilege(Privilege.UserManagement) &&
                    ReferencedUser.Id != privilegeService.CurrentUserId  &&
                    !ReferencedUser.IsAdminUser;
            }
        }

        public object ParentVM
        {
            // Gives bindings access to the parent view model; OnParentViewModelChanged raises this
            // property's notification.
            get { return ((ISupportParentViewModel)this).ParentViewModel; }
        }

        public UserType UserType
        {
            get { return referencedUser.UserType; }
            set
            {
                if (value != UserType)
                {
                    referencedUser.UserType = value;

                    // IsLocalUser and IsActiveDirectoryUser are derived from UserType, so all
                    // three are announced together.
                    RaisePropertiesChanged(nameof(UserType), nameof(IsLocalUser), nameof(IsActiveDirectoryUser));

                    // Switching to a local user clears the SSO name through its setter, which also
                    // notifies; for example, ActiveDirectoryUser with a name set, then LocalUser,
                    // leaves the name empty.
                    if (value == UserType.LocalUser)
                    {
                        SingleSignOnName = string.Empty;
                    }
                }
            }
        }

        public bool IsLocalUser
        {
            get { return UserType == UserType.LocalUser; }
        }

        public bool IsActiveDirectoryUser
        {
            get { return UserType == UserType.ActiveDirectoryUser; }
        }

        #endregion

        #region pocovm commands

        [Command]
        public void ChangePassword()
        {
            var vm = new ChangePasswordDialogViewModel();
            // The OK command's action does nothing; its CanExecute keeps the button disabled until
            // the passwords match and are valid, and the dialog service returns whichever
            // UICommand was clicked.
            var okayCommand = new UICommand{ Caption = Strings.DialogButton_Okay, IsDefault = false, Command = new DelegateCommand<CancelEventArgs>(x => { ; }, x => vm.PasswordsMatch && vm.PasswordValid), IsCancel=false };
            var result = GetService<IDialogService>().ShowDialog(
                new UICommand[]
                {
                    okayCommand,
                    new UICommand{ Caption = Strings.DialogButton_Cancel, IsDefault = true, IsCancel=true }
                },
                $"Change password of {ReferencedUser.UserName}", nameof(ChangePasswordDialog), vm);

            // A reference comparison with the okay command instance; cancel or any other result
            // leaves the stored hash untouched.
            if(result == okayCommand)
            {
                // A null or empty password still stores the hash of an empty string, so both
                // branches always write a hash.
                if (string.IsNullOrEmpty(vm.Password))
                {
                    ReferencedUser.HashedPassword = VisuNetCC4.Shared.Services.PasswordHashingService.HashPassword(string.Empty);
                }
                else
                {
                    ReferencedUser.HashedPassword = VisuNetCC4.Shared.Services.PasswordHashingService.HashPassword(vm.Password);
                }
                
                RaisePropertyChanged("Password");
            }        
        }

        public bool CanChangePassword()
        {
            // Also false when the user lacks the UserManagement privilege, which disables the
            // generated command.
            return ReferencedUser != null && CanEdit;
        }


        #endregion

        #region ParentViewModel interaction

        protected override void OnParentViewModelChanged(object parentViewModel)
        {
            base.OnParentViewModelChanged(parentViewModel);
            // Keeps bindings to ParentVM current once the parent is assigned.
            RaisePropertyChanged(nameof(ParentVM));
        }

        #endregion

        #region INotifyDataErrorInfo

        /// <summary>
        /// The accessors discard subscriptions and the event is never raised; errors exist only as
        /// GetErrors computes them when asked.
        /// </summary>
        public event EventHandler<DataErrorsChangedEventArgs> ErrorsChanged { add { } remove { } }

        public bool HasErrors
        {
            get
            {
                // Recomputed on every read from the current values; nothing is cached.
                return
                    IsUserNameBlank() ||
                    IsUserNameDuplicated() ||
                    IsSsoNonEemptyAndDuplicated();
            }
        }

        public IEnumerable GetErrors(string propertyName)
        {
            // Only UserName and SingleSignOnName can report errors; any other name, including null
            // for object-level errors, yields nothing.
            if(propertyName == nameof(UserName))
            {
                // Both checks run, so one name can yield two messages, for example a whitespace
                // name that another user also has.
                if (IsUserNameBlank())
                {
                    yield return "User name must not be empty.";
                }

                if (IsUserNameDuplicated())
                {
                    yield return "User name must be unique.";
                }
            }

            if (propertyName == nameof(SingleSignOnName))
            {
                if (IsSsoNonEemptyAndDuplicated())
                {
                    yield return "Single sign on name must be unique.";
                }
            }
        }

        private IEnumerable<BindableUserModel> OtherUsers()
        {
            // Excludes the edited user by Id; this needs users to be non-null.
            return users.Where(u => u.Id != referencedUser.Id);
        }    
        
        private bool IsUserNameBlank()
        {
            return string.IsNullOrWhiteSpace(UserName);
        }

        private bool IsUserNameDuplicated()
        {
            // The == comparison is ordinal and case-sensitive, so "Admin" and "admin" do not count
            // as duplicates.
            return OtherUsers().Any(u => u.UserName == UserName);
        }

        private bool IsSsoNonEemptyAndDuplicated()
        {
            // Blank SSO names are exempt, so many users, such as local users cleared to empty, may
            // share one.
            if(string.IsNullOrWhiteSpace(SingleSignOnName))
            {
                return false;
            }

            return OtherUsers().Any(u => u.SingleSignOnName == SingleSignOnName);
        }   
        #endregion
    }
}
