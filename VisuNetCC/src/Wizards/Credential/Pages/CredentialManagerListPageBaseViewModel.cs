/*
 * Lists credential items of type T so the user can set passwords on the selected items, import
 * passwords from a file, export the list and read the password policy. OnLoaded fetches the file
 * dialog services and calls PopulateList. PopulateList loads the page's items, subscribes to their
 * property changes and reapplies edits stored in the parent wizard model under ItemChangesListKey.
 * Each password change is checked by PasswordValidator, which flags the item as changed or
 * invalid. Moving Next or Back writes the changed items back to the parent model and rebuilds the
 * parent's selected device IDs from every page's stored changes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using DevExpress.Mvvm;
using DevExpress.Mvvm.DataAnnotations;
using VisuNetCC.Commands;
using VisuNetCC.DataTypes.CredentialItems;
using VisuNetCC.Dialogs;
using VisuNetCC.Infrastructure;
using VisuNetCC.Infrastructure.Helper.PasswordValidator;
using VisuNetCC.Interfaces;
using VisuNetCC.Properties;
using VisuNetCC.Wizards.Credential.Models;

namespace VisuNetCC.Wizards.Credential.Pages
{
    public abstract class CredentialManagerListPageBaseViewModel<T> : PageViewModelBase, ISupportWizardNextCommand,
        ISupportWizardBackCommand where T : CredentialItem
    {
        #region fields

        /// <summary>
        /// Resolved from the view's services in OnLoaded and null until then; Export and Import use
        /// them.
        /// </summary>
        private ISaveFileDialogService saveFileDialogService;
        private IOpenFileDialogService openFileDialogService;

        /// <summary>
        /// Runs the file import; Import treats a null result from it as nothing to apply.
        /// </summary>
        private readonly CredentialWizardImportCommand credentialWizardImportCommand;
        private readonly IDialogService dialogService;

        #endregion //fields

        /// <summary>
        /// Key under which this page's changed items are kept in the parent model's
        /// ItemChangesList; pages with different keys keep separate change lists.
        /// </summary>
        protected abstract CredentialStorageKeyEnum ItemChangesListKey { get; }

        /// <summary>
        /// Supplies the items for this page; PopulateList calls it on every load and replaces the
        /// list with the result.
        /// </summary>
        protected abstract List<T> GetPageSpecificCredentialItems();
        /// <summary>
        /// Defaults to NonePasswordValidator and can be replaced by derived pages. The Password
        /// change handler, the Edit dialog and the info text all use it.
        /// </summary>
        protected virtual PasswordValidatorBase PasswordValidator { get; set; } = new NonePasswordValidator();
        public ObservableCollection<T> CredentialItems { get; } = new ObservableCollection<T>();
        /// <summary>
        /// Items the user picked in the list; Edit applies the new password to each of these.
        /// </summary>
        public ObservableCollection<T> SelectedCredentials { get; set; } = new ObservableCollection<T>();
        public virtual string Description01 { get; set; } = Strings.CredentialManagerListPageBaseViewModel_Description1;
        /// <summary>
        /// Set to the validator's policy text only after a password fails validation; nothing here
        /// clears it again.
        /// </summary>
        public virtual string PasswordPolicy { get; set; }=string.Empty;

        /// <summary>
        /// Dependencies come from the IoC container at construction; view services such as the file
        /// dialogs are only fetched later, in OnLoaded.
        /// </summary>
        public CredentialManagerListPageBaseViewModel() : base()
        {
            this.CredentialItemProvider = IoC.Instance.Get<ICredentialItemProvider>();
            this.CredentialFileService = IoC.Instance.Get<ICredentialFileService>();
            this.MessageBoxService = IoC.Instance.Get<IMessageBoxService>();
            this.credentialWizardImportCommand = IoC.Instance.Get<CredentialWizardImportCommand>();
            this.dialogService = IoC.Instance.Get<IDialogService>();
        }

        #region properties

        protected IMessageBoxService MessageBoxService { get; set; }
        protected ICredentialItemProvider CredentialItemProvider { get; }
        protected ICredentialFileService CredentialFileService { get; set; }

        #endregion


        /// <summary>
        /// Applies passwords from an imported file to the matching listed items. A null result from
        /// the importer leaves the list unchanged.
        /// </summary>
        [Command(UseCommandManager =false)]
        public virtual void Import()
        {
            var items = credentialWizardImportCommand.Execute<T>(this.openFileDialogService);

            if (items == null)
            {
                return;
            }

            ImportedListProcessing(items);
        }

        /// <summary>
        /// For each imported item, the first listed item that IsCredentialItemTheSame matches gets
        /// a deep copy of the imported password. Imported items with no match are dropped, and no
        /// other fields are taken. If a file holds two entries for one device, the later one wins.
        /// Listed items are subscribed to CredentialItemOnPropertyChanged, so imported passwords go
        /// through the same validation as typed ones.
        /// </summary>
        protected virtual void ImportedListProcessing(List<T> items)
        {
            foreach (var item in items)
            {
                foreach (T credentialItem in CredentialItems)
                {
                    if (IsCredentialItemTheSame(credentialItem, item))
                    {
                        credentialItem.Password = DataContractCopier.GetDeepCopy(item.Password);
                        break;
                    }
                }
            }
        }

        public virtual bool CanImport()
        {
            return true;
        }

        /// <summary>
        /// Exports every item in CredentialItems, not just the selection, to a path picked in the
        /// save dialog. Cancelling the dialog, or getting an empty path, ends quietly with a debug
        /// log. Any exception from the dialog or the file service is logged and reported in an
        /// error message box.
        /// </summary>
        [Command(UseCommandManager =false)]
        public virtual void Export()
        {
            try
            {
                FileInfo fileInfo;
                string userSelectedFilePath = null;

                saveFileDialogService.Filter = Strings.CredentialManagerListPageBaseViewModel_Export_Filter;
                // FileDialog filter indexes start at 1, so this selects the first filter entry.
                saveFileDialogService.FilterIndex = 1;
                saveFileDialogService.Title = Strings.CredentialManagerListPageBaseViewModel_Export_Title;
                saveFileDialogService.DefaultExt = Strings.CredentialManagerListPageBaseViewModel_Export_Csv;
                saveFileDialogService.DefaultFileName = Strings.CredentialManagerListPageBaseViewModel_Export_DefaultName;

                if (saveFileDialogService.ShowDialog())
                {
                    fileInfo = new FileInfo(saveFileDialogService.File.GetFullName());

                    if (string.IsNullOrEmpty(fileInfo?.FullName))
                    {
                        Log.Debug(this, "No Credential File selected. Exit export credentials.");
                        return;
                    }

                    userSelectedFilePath = fileInfo.FullName;
                }
                else
                {
                    Log.Debug(this, "No Credential File selected. Cancel export credentials.");
                    return;
                }

                CredentialFileService.ExportItemList(CredentialItems.ToList(), userSelectedFilePath);
            }
            catch (Exception e)
            {
                Log.Error(this, "Could not export credentials.", e);

                this.MessageBoxService.Show(Strings.CredentialManagerListPageBaseViewModel_Export_ErrorExportText,
                    Strings.CredentialManagerListPageBaseViewModel_Export_ErrorTitle, MessageButton.OK,
                    MessageIcon.Error);
            }
        }
        
        public virtual bool CanExport()
        {
            return true;
        }

        /// <summary>
        /// Asks for one new password and gives it to every selected item. The dialog is told how
        /// many items are selected and which validator to apply, and a null result leaves all items
        /// untouched.
        /// </summary>
        [Command]
        public virtual void Edit()
        {
            var password = IoC.Instance.Get<CredentialWizardChangePasswordCommand>().Execute(SelectedCredentials.Count, PasswordValidator);

            if (password == null)
            {
                return;
            }

            foreach (var selectedCredential in SelectedCredentials)
            {
                // Each selected item gets its own deep copy, so the items never share one password
                // object.
                selectedCredential.Password = DataContractCopier.GetDeepCopy(password);
            }
        }

        /// <summary>
        /// Edit is disabled while nothing is selected; unlike the other commands, Edit keeps the
        /// command manager, which re-evaluates this check.
        /// </summary>
        public virtual bool CanEdit()
        {
            return SelectedCredentials.Count > 0;
        }

        [Command(UseCommandManager =false)]
        public virtual void Info()
        {
            // The dialog offers a single OK button, which is the default and carries
            // MessageBoxResult.OK as both Id and Tag.
            var infoOkayButton = new UICommand
            {
                Caption = Strings.DialogButton_Okay,
                IsDefault = true,
                IsCancel = false,
                Id = MessageBoxResult.OK,
                Tag = MessageBoxResult.OK
            };

            var infoViewModel = GetInfoViewModel();

            // The dialog view is looked up by the name CredentialWizardInfoDialog and bound to the
            // info view model built below.
            dialogService.ShowDialog(
                new List<UICommand>() { infoOkayButton },
                Strings.CredentialManagerListPageBaseViewModel_Info_Title,
                "CredentialWizardInfoDialog",
                infoViewModel);
        }

        /// <summary>
        /// Formats the validator's PasswordPolicy text into the localized policy template; derived
        /// pages can override this to show other info.
        /// </summary>
        protected virtual CredentialWizardInfoViewModel GetInfoViewModel()
        {
            return new CredentialWizardInfoViewModel(
                string.Format(Strings.CredentialManagerListPageBaseViewModel_GetInfoViewModel_PasswordPolicy, PasswordValidator.PasswordPolicy));
        }

        public virtual bool CanInfo()
        {
            return true;
        }

        #region helper methods

        /// <summary>
        /// Rebuilds CredentialItems from GetPageSpecificCredentialItems, then restores edits saved
        /// the last time this page was left. Changes stored under ItemChangesListKey are matched to
        /// the new items with IsCredentialItemTheSame and copied by
        /// TransferDataFromAlreadyChangedItem. Each stored change reaches only the first matching
        /// item. Without this step, going Back and then Next again would drop passwords typed
        /// earlier.
        /// </summary>
        protected virtual void PopulateList()
        {
            List<T> items = GetPageSpecificCredentialItems();

            CredentialItems.Clear();

            foreach (T item in items)
            {
                // Subscribing before the restore below lets CredentialItemOnPropertyChanged
                // re-validate the restored passwords and mark those items as changed again.
                // SaveChangesInsideModel keeps only items marked as changed.
                item.PropertyChanged += CredentialItemOnPropertyChanged;
                CredentialItems.Add(item);
            }

            try
            {
                // Any failure while reading the parent's stored changes is logged and swallowed;
                // the freshly loaded items stay in the list without their restored passwords.
                var parentVm = (CredentialWizardViewModel)Parent;
                if (parentVm.CredentialWizardModel.ItemChangesList.ContainsKey(ItemChangesListKey) &&
                    parentVm.CredentialWizardModel.ItemChangesList[ItemChangesListKey] != null)
                {
                    foreach (var changedItem in parentVm.CredentialWizardModel.ItemChangesList[ItemChangesListKey])
                    {
                        foreach (T credentialItem in CredentialItems)
                        {
                            if (IsCredentialItemTheSame(changedItem as T, credentialItem))
                            {
                                TransferDataFromAlreadyChangedItem(credentialItem, changedItem as T);
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Log.Error(this, "Could not set already changed passwords.", e);
            }
        }

        /// <summary>
        /// By default only the password is carried over; derived pages can override this to copy
        /// more fields.
        /// </summary>
        protected virtual void TransferDataFromAlreadyChangedItem(T newItem, T alreadyChangedItem)
        {
            newItem.Password = alreadyChangedItem.Password;
        }

        /// <summary>
        /// Event of the credential item property changed.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected virtual void CredentialItemOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // A non-empty password marks the item as changed even when it is invalid, and
            // HasInvalidPassword then blocks CanGoForward. Example: typing a password the
            // validator rejects sets HasChanges and HasInvalidPassword to true and sets
            // PasswordPolicy; clearing the password again resets both flags to false.
            CredentialItem credentialItem = sender as CredentialItem;

            if(credentialItem != null)
            {
                //Password changed
                if(e.PropertyName=="Password")
                {
                    // An empty password counts as no change, so the item drops out of the saved
                    // changes and never blocks moving forward.
                    if (string.IsNullOrEmpty(credentialItem.Password))
                    {
                        credentialItem.HasChanges = false;
                        credentialItem.HasInvalidPassword = false;
                        return;
                    }

                    // Validate gives null for an accepted password and a message otherwise; only
                    // null versus non-null is used here.
                    string validationResult = PasswordValidator.Validate(credentialItem.Password);

                    credentialItem.HasInvalidPassword = validationResult is not null;
                    credentialItem.HasChanges = true;

                    if (validationResult is not null)
                    {
                        PasswordPolicy = PasswordValidator.PasswordPolicy;
                    }
                }
            }
        }

        /// <summary>
        /// Matches by DeviceName when either side has DeviceId 0, otherwise by DeviceId alone.
        /// Example: IDs 0 and 5 with equal names match; IDs 3 and 5 never match, even with equal
        /// names; IDs 5 and 5 match whatever the names.
        /// </summary>
        protected virtual bool IsCredentialItemTheSame(T expected, T actual)
        {
            if (expected.DeviceId == 0 || actual.DeviceId == 0)
            {
                if (expected.DeviceName == actual.DeviceName)
                {
                    return true;
                }
            }
            else if (expected.DeviceId == actual.DeviceId)
            {
                return true;
            }

            return false;
        }
        #endregion
        #region override

        public override void OnLoaded()
        {
            // View services are fetched on every load, before PopulateList rebuilds the list.
            this.saveFileDialogService = GetService<ISaveFileDialogService>();
            this.openFileDialogService = GetService<IOpenFileDialogService>();

            this.PopulateList();
        }

        /// <summary>
        /// Saves all changes.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="eventArgs"></param>
        public override void OnInternalNext(object sender, EventArgs eventArgs)
        {
            this.SaveChangesInsideModel();
        }

        /// <summary>
        /// Saves all changes.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="eventArgs"></param>
        public override void OnInternalBack(object sender, EventArgs eventArgs)
        {
            // Back saves like Next, so edits survive navigation in either direction.
            this.SaveChangesInsideModel();
        }

        /// <summary>
        /// Replaces the stored change list for this page's key with the items whose HasChanges is
        /// set. The stored entries are the same item objects as in CredentialItems, not copies.
        /// Clearing first means items whose password was emptied drop out of the stored list.
        /// </summary>
        protected virtual void SaveChangesInsideModel()
        {
            var parentViewModel = (CredentialWizardViewModel)Parent;

            if (!parentViewModel.CredentialWizardModel.ItemChangesList.ContainsKey(ItemChangesListKey))
            {
                parentViewModel.CredentialWizardModel.ItemChangesList
                    .Add(ItemChangesListKey, new List<CredentialItem>());
            }

            parentViewModel.CredentialWizardModel.ItemChangesList[ItemChangesListKey].Clear();
            var changedItems = CredentialItems.Where(x => x.HasChanges);

            parentViewModel.CredentialWizardModel.ItemChangesList[ItemChangesListKey].AddRange(changedItems);

            this.RefreshSelectedDeviceIdsInWizardViewModel();
        }

        /// <summary>
        /// Rebuilds the parent's SelectedDeviceIds as the distinct DeviceIds across every page's
        /// stored change list. Example: if one page stored IDs 3 and 5 and another stored 5 and 7,
        /// the result is 3, 5, 7. It must run after this page's list is updated, as
        /// SaveChangesInsideModel does.
        /// </summary>
        private void RefreshSelectedDeviceIdsInWizardViewModel()
        {
            var parentViewModel = (CredentialWizardViewModel)Parent;
            parentViewModel.SelectedDeviceIds.Clear();

            foreach (var itemChangeList in parentViewModel.CredentialWizardModel.ItemChangesList)
            {
                foreach (var item in itemChangeList.Value)
                {
                    if (!parentViewModel.SelectedDeviceIds.Contains(item.DeviceId))
                    {
                        parentViewModel.SelectedDeviceIds.Add(item.DeviceId);
                    }
                }
            }
        }

        #endregion

        #region ISupportWizard region
        public bool CanGoForward
        {
            get
            {
                // Forward is blocked while the wait indicator shows or while any listed item holds
                // a password the validator rejected.
                bool anyItemHasInvalidPassword = CredentialItems.Any(x => x.HasInvalidPassword);
                return (Parent.IsWaitIndicatorVisible == false) && !anyItemHasInvalidPassword;
            }
        }

        public void OnGoForward(CancelEventArgs e)
        {

        }

        public bool CanGoBack
        {
            get
            {
                return (Parent.IsWaitIndicatorVisible == false);
            }
        }

        public void OnGoBack(CancelEventArgs e)
        {

        }
        #endregion
    }
}
