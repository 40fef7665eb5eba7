/*
 * Runs a modal user-and-group editor. Each call to ShowDialogAndUpdateUsers builds a fresh
 * UserManagementViewModel and shows it through the dialog service with OK, Cancel and Apply
 * buttons. OK and Apply both validate the edited users and groups with IsValid, which refills the
 * shared errors list. They save through the view model only when that list ends up empty. A
 * validation or save failure is reported in a message box; OK then keeps the dialog open, and
 * Apply never closes it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.Mvvm;
using DevExpress.Mvvm.POCO;
using VisuNetCC.DataTypes;
using VisuNetCC.Infrastructure.Interfaces;
using VisuNetCC.Properties;

namespace VisuNetCC.Views.UserManagement
{
    internal class EditUsersHelper
    {
        private readonly IMessenger messenger;
        private readonly IMessageBoxService messageBoxService;
        private readonly IPrivilegeService privilegeService;
        private readonly IDialogService resizeableDialogService;
        /// <summary>
        /// Replaced on every ShowDialogAndUpdateUsers call; the Apply button's can-execute check
        /// and all validation read whichever instance is current.
        /// </summary>
        private UserManagementViewModel _viewModel;
        /// <summary>
        /// Filled by IsValid and read by OnOkay and OnApply, which show only its first entry.
        /// </summary>
        private readonly List<string> errors = new List<string>();
        private UICommand okButton;
        private UICommand applyButton;
        private UICommand cancelButton;

        public EditUsersHelper(
            IMessenger messenger,
            IMessageBoxService messageBoxService,
            IPrivilegeService privilegeService,
            IDialogService resizeableDialogService
        )
        {
            this.messenger = messenger ?? throw new ArgumentNullException(nameof(messenger));
            this.messageBoxService = messageBoxService ?? throw new ArgumentNullException(nameof(messageBoxService));
            this.privilegeService = privilegeService ?? throw new ArgumentNullException(nameof(privilegeService));
            this.resizeableDialogService = resizeableDialogService ?? throw new ArgumentNullException(nameof(resizeableDialogService));
        }

        public void ShowDialogAndUpdateUsers()
        {
            _viewModel = ViewModelSource<UserManagementViewModel>.Create(privilegeService);
            ShowDialog();
        }

        private UICommand ShowDialog()
        {
            okButton = new UICommand()
            {
                Caption = Strings.DialogButton_Okay,
                IsDefault = true,
                Command = new DelegateCommand<System.ComponentModel.CancelEventArgs>(OnOkay, _ => true),
                IsCancel = false
            };
            // Apply is enabled only while the view model reports unsaved changes.
            applyButton = new UICommand()
            {
                Caption = Strings.DialogButton_Apply,
                IsDefault = false,
                Command = new DelegateCommand<System.ComponentModel.CancelEventArgs>(OnApply, _ => _viewModel.IsDirty),
                IsCancel = false,
                Id = "Apply"
            };
            // No command is attached; closing relies on IsCancel and the Cancel result id.
            cancelButton = new UICommand()
            {
                Caption = Strings.DialogButton_Cancel,
                IsDefault = false,
                IsCancel = true,
                Id = MessageResult.Cancel
            };
            return resizeableDialogService.ShowDialog(
                new UICommand[] { okButton, cancelButton, applyButton },
                "Edit Users",
                nameof(UserManagementView),
                _viewModel
            );
        }

        /// <summary>
        /// Setting Cancel on the argument keeps the dialog open, so OK closes it only when
        /// validation passes and SaveData returns true.
        /// </summary>
        private void OnOkay(System.ComponentModel.CancelEventArgs obj)
        {
            if (IsValid())
            {
                // A failed save keeps the dialog open with the edits.
                obj.Cancel = !UpdateDb();
            }
            else
            {
                // errors is non-empty here because IsValid returned false, so First cannot throw.
                obj.Cancel = true;
                messageBoxService.ShowMessage(errors.First(), "Error", MessageButton.OK, MessageIcon.Error);
            }
        }

        private void OnApply(System.ComponentModel.CancelEventArgs obj)
        {
            // Apply always keeps the dialog open, whether the save succeeds, fails or is skipped.
            obj.Cancel = true;
            if (IsValid())
            {
                UpdateDb();
            }
            else
            {
                messageBoxService.ShowMessage(errors.First(), "Error", MessageButton.OK, MessageIcon.Error);
            }
        }

        /// <summary>
        /// Returns the view model's save result and shows its own message on failure, so callers
        /// only decide whether to close.
        /// </summary>
        private bool UpdateDb()
        {
            if (_viewModel.SaveData())
            {
                return true;
            }

            messageBoxService.ShowMessage("The users and groups could not be saved.", "Error", MessageButton.OK, MessageIcon.Error);
            return false;
        }

        private bool IsValid()
        {
            // Checks run in this order, so when several fail the message shown is the earliest
            // one; for example, a blank group name is reported before a duplicated user name.
            errors.Clear();
            CheckForBlankGroupNames();
            CheckForBlankUserNames();
            CheckForDuplicatedGroupNames();
            CheckForDuplicatedUserNames();
            CheckForDuplicatedUserSsos();
            return errors.Count == 0;
        }

        private void CheckForBlankUserNames()
        {
            if (_viewModel.Users.Any(u => string.IsNullOrWhiteSpace(u.UserName)))
            {
                errors.Add("User names must not be empty.");
            }
        }

        private void CheckForBlankGroupNames()
        {
            if (_viewModel.UserGroups.Any(g => string.IsNullOrWhiteSpace(g.Name)))
            {
                errors.Add("Group names must not be empty.");
            }
        }

        private void CheckForDuplicatedGroupNames()
        {
            const string error = "Group names must be unique.";
            CheckForDuplicate<BindableUserGroupModel>(
                () => _viewModel.UserGroups,
                g => g.Name,
                error
            );
        }

        private void CheckForDuplicatedUserNames()
        {
            const string error = "User names must be unique.";
            CheckForDuplicate<BindableUserModel>(
                () => _viewModel.Users,
                u => u.UserName,
                error
            );
        }

        private void CheckForDuplicatedUserSsos()
        {
            const string error = "User single sign on names must be unique.";
            CheckForDuplicate<BindableUserModel>(
                () => _viewModel.Users,
                u => u.SingleSignOnName,
                error
            );
        }

        private bool CheckForDuplicate<T>(Func<IEnumerable<T>> collection, Func<T, string> key, string error)
        {
            // Blank or whitespace keys are skipped before grouping, and GroupBy uses the default
            // ordinal, case-sensitive string comparison: keys "ann", "Ann" and " " give no error,
            // while "ann" and "ann" do.
            var foundError =
                collection()
                .Where(o => !string.IsNullOrWhiteSpace(key(o)))
                .GroupBy(key)
                .Where(g => g.Count() > 1)
                .Any();

            if (foundError)
            {
                errors.Add(error);
            }

            // The result is returned for callers that want it; the Check methods here ignore it
            // and rely on the added error entry.
            return foundError;
        }
    }
}
