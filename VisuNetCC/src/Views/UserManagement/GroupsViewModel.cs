/*
 * Exposes one user group for editing beside its sibling groups, reading and writing the group's
 * name and privileges directly on the shared BindableUserGroupModel. Permission flags combine the
 * group's admin and default markers with whether the current user holds AdministerUsers. Name
 * validation goes through INotifyDataErrorInfo and checks for a blank name and for clashes with
 * every other group that has a different Id.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using DevExpress.Mvvm;
using DevExpress.Mvvm.DataAnnotations;
using DevExpress.Mvvm.POCO;
using VisuNetCC.DataTypes;
using VisuNetCC.Infrastructure;
using VisuNetCC.Infrastructure.DataTypes;
using VisuNetCC.Infrastructure.Interfaces;

namespace VisuNetCC.Views.UserManagement
{
    [POCOViewModel]
    public class GroupsViewModel : ViewModelBase, INotifyDataErrorInfo
    {
        public static GroupsViewModel Create(
            IPrivilegeService privilegeService,
            IEnumerable<BindableUserGroupModel> userGroups,
            BindableUserGroupModel referencedGroup
        )
        {
            return ViewModelSource.Create(
                () => new GroupsViewModel(privilegeService, userGroups, referencedGroup, false)
            );
        }

        public static GroupsViewModel CreateForDesignTime(BindableUserGroupModel referencedGroup)
        {
            return ViewModelSource.Create(
                () => new GroupsViewModel(null, null, referencedGroup, true)
            );
        }

        /// <summary>
        /// In design mode only the referenced group is stored; the privilege service, the group
        /// list and AllPrivileges stay null.
        /// </summary>
        protected GroupsViewModel(IPrivilegeService privilegeService, IEnumerable<BindableUserGroupModel> userGroups, BindableUserGroupModel referencedGroup, bool designTime)
        {
            referencedUserGroup = referencedGroup;
            if (IsInDesignMode || designTime) return;

            this.privilegeService = privilegeService;
            this.userGroups = userGroups;
            // Every value defined in the Privilege enum, offered as the full set of choices.
            AllPrivileges = (Privilege[])Enum.GetValues(typeof(Privilege));
        }

        private readonly IEnumerable<BindableUserGroupModel> userGroups;
        private readonly BindableUserGroupModel referencedUserGroup;
        private readonly IPrivilegeService privilegeService;
        public IEnumerable<Privilege> AllPrivileges { get; private set; }

        private IEnumerable<BindableUserGroupModel> OtherUserGroups() =>
            userGroups.Where(u => u.Id != referencedUserGroup.Id);

        public string Name
        {
            get => referencedUserGroup.Name;
            set
            {
                // Writes and raises PropertyChanged only when the value differs, so setting the
                // same text again leaves the model untouched.
                if (value != Name)
                {
                    referencedUserGroup.Name = value;
                    RaisePropertyChanged(nameof(Name));
                }
            }
        }

        public BindingListEx<Privilege> Privileges => referencedUserGroup.Privileges;
        public BindableUserGroupModel ReferencedGroup => referencedUserGroup;
        public bool CanDelete => !ReferencedGroup.IsAdminUserGroup && !ReferencedGroup.IsDefaultUserGroup && privilegeService.HasPrivilege(Privilege.AdministerUsers);
        public bool ArePrivilegesReadOnly => referencedUserGroup.IsAdminUserGroup || !privilegeService.HasPrivilege(Privilege.AdministerUsers);
        /// <summary>
        /// Unlike CanDelete, this also checks for a null referenced group before consulting the
        /// privilege service.
        /// </summary>
        public bool RenameGroupNameAllowed => referencedUserGroup != null && !referencedUserGroup.IsDefaultUserGroup && privilegeService.HasPrivilege(Privilege.AdministerUsers);

        #region INotifyDataErrorInfo

        /// <summary>
        /// The accessors drop every handler, so this view model never raises ErrorsChanged.
        /// </summary>
        public event EventHandler<DataErrorsChangedEventArgs> ErrorsChanged { add { } remove { } }

        public bool HasErrors => IsNameBlank() || IsNameDuplicated();

        /// <summary>
        /// Only Name has errors, and both messages can be yielded together; for example, a blank
        /// name when another group's name is also blank.
        /// </summary>
        public IEnumerable GetErrors(string propertyName)
        {
            if (propertyName == nameof(Name))
            {
                if (IsNameBlank())
                {
                    yield return "Group name must not be empty.";
                }

                if (IsNameDuplicated())
                {
                    yield return "Group name must be unique.";
                }
            }
        }

        private bool IsNameBlank()
        {
            return string.IsNullOrWhiteSpace(Name);
        }

        private bool IsNameDuplicated()
        {
            // Exact, case-sensitive comparison against groups with a different Id: renaming to
            // "Ops" while another group is named "Ops" flags a duplicate, but "ops" does not.
            return OtherUserGroups().Any(u => u.Name == Name);
        }

        #endregion
    }
}
