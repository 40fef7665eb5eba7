/*
 * Provides the shared logic for wizard pages that list credential items of one kind and let the
 * user set new passwords on them. On load the page fetches its items from the derived class, hooks
 * password validation onto each item and reapplies changes it stored earlier in the parent
 * wizard's model under its own key. Import, Edit and restoring all assign Password, which the
 * property-change handler turns into the HasChanges and HasInvalidPassword flags. On Next or Back
 * the changed items are written back to the wizard model, and the parent's selected device IDs are
 * rebuilt from every page's changes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using DevExpress.Mvvm;
using DevExpress.Mvvm.DataAnnotations;
using VisuNetCC.Commands;
using VisuNetCC.Dialogs;
using VisuNetCC.Infrastructure;
using VisuNetCC.Infrastructure.Helper.PasswordValidator;
using VisuNetCC.Interfaces;
using VisuNetCC.Properties;
using VisuNetCC.Wizards.Credential.Models;
using PasswordValidatorBase = VisuNetCC.Infrastructure.Helper.PasswordValidator.PasswordValidatorBase;

namespace VisuNetCC.Wizards.Credential.Pages
{
    public abstract class CredentialManagerListPageBaseViewModel<T> : PageViewModelBase, ISupportWizardNextCommand,
        ISupportWizardBackCommand
        where T : DataTypes.CredentialItems.CredentialItem
    {
        /// <summary>
        /// Both file dialog services are fetched in OnLoaded, so Import and Export rely on the page
        /// having been loaded first.
        /// </summary>
        private ISaveFileDialogService saveFileDialogService;
        private IOpenFileDialogService openFileDialogService;
        private readonly CredentialWizardImportCommand credentialWizardImportCommand;
        private readonly IDialogService dialogService;

        /// <summary>
        /// Key under which this page stores its changed items in the wizard model's
        /// ItemChangesList; pages that use different keys keep separate entries.
        /// </summary>
        protected abstract CredentialStorageKeyEnum ItemChangesListKey { get; }

        public ObservableCollection<T> CredentialItems { get; } = new ObservableCollection<T>();

        /// <summary>
        /// Items selected in the view; Edit applies one password to all of them, and CanEdit needs
        /// at least one.
        /// </summary>
        public ObservableCollection<T> SelectedCredentials { get; set; } = new ObservableCollection<T>();

        public virtual string Description01 { get; set; } = Strings.CredentialManagerListPageBaseViewModel_Description1;

        public virtual string PasswordPolicy { get; set; } = string.Empty;


        /// <summary>
        /// Used both for new passwords in Edit and for every password change seen by
        /// CredentialItemOnPropertyChanged; derived pages can override it.
        /// </summary>
        protected virtual PasswordValidatorBase PasswordValidator { get; set; } = new NonePasswordValidator();

        public CredentialManagerListPageBaseViewModel()
        {
            CredentialItemProvider = IoC.Instance.Get<ICredentialItemProvider>();
            CredentialFileService = IoC.Instance.Get<ICredentialFileService>();
            MessageBoxService = IoC.Instance.Get<IMessageBoxService>();
            credentialWizardImportCommand = IoC.Instance.Get<CredentialWizardImportCommand>();
            this.dialogService = IoC.Instance.Get<IDialogService>();
        }

        #region Properties

        protected IMessageBoxService MessageBoxService { get; set; }

        protected ICredentialItemProvider CredentialItemProvider { get; }

        protected ICredentialFileService CredentialFileService { get; set; }

        #endregion

        #region Methods

        [Command(UseCommandManager = false)]
        public virtual void Import()
        {
            // A null result is treated as no import, and the list is left unchanged.
            List<T> importedItems = this.credentialWizardImportCommand.Execute<T>(this.openFileDialogService);
            if (importedItems == null) return;
            ImportedListProcessing(importedItems);
        }

        /// <summary>
        /// Copies passwords from imported items onto matching listed items. Each imported item
        /// updates at most the first listed credential that IsCredentialItemTheSame matches;
        /// imported items without a match are ignored, and no new entries are added.
        /// </summary>
        protected virtual void ImportedListProcessing(List<T> items)
        {
            foreach (T item in items)
            {
                foreach (T credential in this.CredentialItems)
                {
                    if (IsCredentialItemTheSame(credential, item))
                    {
                        // Assigning Password passes the change into
                        // CredentialItemOnPropertyChanged whenever the item raises PropertyChanged
                        // for it, so imported passwords are validated and flagged like typed ones.
                        credential.Password = item.Password.GetDeepCopy();
                        break;
                    }
                }
            }
        }

        public virtual bool CanImport()
        {
            return true;
        }

        [Command(UseCommandManager = false)]
        public virtual void Export()
        {
            try
            {
                // Stays null unless the dialog returns a non-empty path; every other route returns
                // before the export call.
                string filepath = null;
                this.saveFileDialogService.Filter = Strings.CredentialManagerListPageBaseViewModel_Export_Filter;
                this.saveFileDialogService.FilterIndex = 1;
                this.saveFileDialogService.Title = Strings.CredentialManagerListPageBaseViewModel_Export_Title;
                this.saveFileDialogService.DefaultExt = Strings.CredentialManagerListPageBaseViewModel_Export_Csv;
                this.saveFileDialogService.DefaultFileName = Strings.CredentialManagerListPageBaseViewModel_Export_DefaultName;

                if (this.saveFileDialogService.ShowDialog())
                {
                    // The chosen file is resolved to a full path; an empty result ends the export
                    // with only a debug log and no message to the user.
                    var fileInfo = new System.IO.FileInfo(this.saveFileDialogService.File.GetFullName());
                    if (String.IsNullOrEmpty(fileInfo?.FullName))
                    {
                        Log.Debug(this, $"No Credential File selected. Exit export credentials.");
                        return;
                    }

                    filepath = fileInfo.FullName;
                }
                else
                {
                    Log.Debug(this, $"No Credential File selected. Cancel export credentials.");
                    return;
                }

                // The whole list is exported, not just the items with changes; ToList hands over a
                // new list built from the current collection.
                CredentialFileService.ExportItemList(CredentialItems.ToList(), filepath);
            }
            catch (Exception exception)
            {
                // Any failure in dialog setup, path resolution or export is logged and reported in
                // an error box instead of propagating out of the command.
                Log.Error(this, $"Could not export credentials.", exception);
                MessageBoxService.Show(Strings.CredentialManagerListPageBaseViewModel_Export_ErrorExportText,
                    Strings.CredentialManagerListPageBaseViewModel_Export_ErrorTitle, MessageBoxButton.OK,
                    MessageBoxImage.Error);
            }
        }

        public virtual bool CanExport()
        {
            return true;
        }

        [Command]
        public virtual void Edit()
        {
            // The change-password command receives the selection count and this page's validator;
            // a null return leaves every selected credential untouched.
            string input = IoC.Instance.Get<CredentialWizardChangePasswordCommand>().Execute(this.SelectedCredentials.Count, this.PasswordValidator);
            if (input == null) return;

            // The same password goes to every selected item, and each assignment passes through
            // the validation handler just as an import does.
            foreach (var credential in SelectedCredentials)
            {
                credential.Password = input.GetDeepCopy();
            }
        }

        public virtual bool CanEdit()
        {
            // Edit is enabled only while something is selected.
            return this.SelectedCredentials.Count > 0;
        }

        [Command(UseCommandManager = false)]
        public virtual void Info()
        {
            UICommand okResult = new UICommand()
            {
                Caption = Strings.DialogButton_Okay,
                IsDefault = true,
                IsCancel = false,
                Id = MessageBoxResult.OK,
                Tag = MessageBoxResult.OK
            };

            // The info dialog shows the current validator's PasswordPolicy inserted into a
            // localized template and offers a single OK button.
            CredentialWizardInfoViewModel viewModel = this.GetInfoViewModel();
            this.dialogService.ShowDialog(new[] { okResult }, Strings.CredentialManagerListPageBaseViewModel_Info_Title, "CredentialWizardInfoDialog", viewModel);
        }

        protected virtual CredentialWizardInfoViewModel GetInfoViewModel()
        {
            return new CredentialWizardInfoViewModel(string.Format(Strings.CredentialManagerListPageBaseViewModel_GetInfoViewModel_PasswordPolicy, PasswordValidator.PasswordPolicy));
        }

        public virtual bool CanInfo()
        {
            return true;
        }

        #endregion

        #region PageViewModelBase

        /// <summary>
        /// Rebuilds CredentialItems from the derived page's items, then reapplies the changes
        /// stored under ItemChangesListKey by an earlier visit, so passwords entered before
        /// navigating away appear again.
        /// </summary>
        protected virtual void PopulateList()
        {
            List<T> deviceCommandItems = this.GetPageSpecificCredentialItems();

            CredentialItems.Clear();
            foreach (var item in deviceCommandItems)
            {
                // The handler is attached before the changes are restored below, so restored
                // passwords are validated and flagged again.
                item.PropertyChanged += CredentialItemOnPropertyChanged;
                CredentialItems.Add(item);
            }

            try
            {
                // The parent must be a CredentialWizardViewModel; a failed cast or any other error
                // here is only logged, and the list is left without restored changes.
                CredentialWizardViewModel credentialWizardViewModel = (CredentialWizardViewModel)this.Parent;
                if (credentialWizardViewModel.CredentialWizardModel.ItemChangesList.ContainsKey(this.ItemChangesListKey) &&
                    credentialWizardViewModel.CredentialWizardModel.ItemChangesList[this.ItemChangesListKey] != null)
                {
                    foreach (var alreadyChangedItem in credentialWizardViewModel.CredentialWizardModel.ItemChangesList[this.ItemChangesListKey])
                    {
                        foreach (var newItem in CredentialItems)
                        {
                            // Each stored item updates only the first listed item it matches;
                            // stored items that match nothing are not shown.
                            if (IsCredentialItemTheSame(alreadyChangedItem as T, newItem))
                            {
                                TransferDataFromAlreadyChangedItem(newItem, alreadyChangedItem as T);
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                Log.Error(this, "Could not set already changed passwords.", exception);
            }
        }

        /// <summary>
        /// The base behavior copies only the password; derived pages can override it to carry over
        /// more.
        /// </summary>
        protected virtual void TransferDataFromAlreadyChangedItem(T newItem, T alreadyChangedItem)
        {
            newItem.Password = alreadyChangedItem.Password;
        }

        /// <summary>
        /// Keeps an item's flags in step with its password. Example: setting Password to empty
        /// clears both HasChanges and HasInvalidPassword. Setting a value the validator rejects
        /// gives HasChanges true and HasInvalidPassword true, and copies the validator's policy
        /// into PasswordPolicy.
        /// </summary>
        protected virtual void CredentialItemOnPropertyChanged(object sender, PropertyChangedEventArgs eventArgs)
        {
            if (sender is DataTypes.CredentialItems.CredentialItem item)
            {
                if (eventArgs.PropertyName == "Password")
                {
                    if (String.IsNullOrEmpty(item.Password)) // reset password
                    {
                        item.HasChanges = false;
                        item.HasInvalidPassword = false;
                    }
                    else // validate password
                    {
                        // Validate returns null for an accepted password and an error text
                        // otherwise.
                        string error = PasswordValidator.Validate(item.Password);
                        item.HasInvalidPassword = error != null;
                        item.HasChanges = true;
                        if (error != null)
                        {
                            // PasswordPolicy is assigned only after a failed validation; this
                            // handler never resets it.
                            PasswordPolicy = PasswordValidator.PasswordPolicy;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Matches by DeviceId when both items have a non-zero ID, otherwise by DeviceName.
        /// Example: IDs 0 and 7 with the same name match. IDs 3 and 7 do not match even with equal
        /// names, and IDs 4 and 4 match whatever the names are.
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

        /// <summary>
        /// PopulateList runs on every load, so returning to the page rebuilds the list from the
        /// derived page's items.
        /// </summary>
        public override void OnLoaded()
        {
            this.saveFileDialogService = GetService<ISaveFileDialogService>();
            this.openFileDialogService = GetService<IOpenFileDialogService>();

            PopulateList();
        }

        /// <summary>
        /// Changes are saved on both Next and Back, so moving in either direction keeps them in the
        /// wizard model.
        /// </summary>
        public override void OnInternalNext(object sender, EventArgs eventArgs)
        {
            SaveChangesInsideModel();
        }

        public override void OnInternalBack(object sender, EventArgs eventArgs)
        {
            SaveChangesInsideModel();
        }

        /// <summary>
        /// Replaces, rather than appends to, this page's entry in ItemChangesList with the items
        /// whose HasChanges is set. The list is created on the first save, so Clear and AddRange
        /// always find it.
        /// </summary>
        protected virtual void SaveChangesInsideModel()
        {
            CredentialWizardViewModel credentialWizardViewModel = (CredentialWizardViewModel)this.Parent;
            if (!credentialWizardViewModel.CredentialWizardModel.ItemChangesList.ContainsKey(this.ItemChangesListKey))
            {
                credentialWizardViewModel.CredentialWizardModel.ItemChangesList.Add(this.ItemChangesListKey, new List<DataTypes.CredentialItems.CredentialItem>());
            }
            credentialWizardViewModel.CredentialWizardModel.ItemChangesList[this.ItemChangesListKey].Clear();
            IEnumerable<T> itemsWithChanges = this.CredentialItems.Where(x => x.HasChanges);
            credentialWizardViewModel.CredentialWizardModel.ItemChangesList[this.ItemChangesListKey].AddRange(itemsWithChanges);

            RefreshSelectedDeviceIdsInWizardViewModel();
        }

        /// <summary>
        /// Rebuilds SelectedDeviceIds from the changed items under every key, skipping duplicates.
        /// Example: one page changed devices 1 and 2 and another changed 2 and 3, which gives 1, 2,
        /// 3.
        /// </summary>
        private void RefreshSelectedDeviceIdsInWizardViewModel()
        {
            CredentialWizardViewModel credentialWizardViewModel = (CredentialWizardViewModel)this.Parent;
            credentialWizardViewModel.SelectedDeviceIds.Clear();
            foreach (var itemChangesList in credentialWizardViewModel.CredentialWizardModel.ItemChangesList)
            {
                foreach (var item in itemChangesList.Value)
                {
                    if (!credentialWizardViewModel.SelectedDeviceIds.Contains(item.DeviceId))
                    {
                        credentialWizardViewModel.SelectedDeviceIds.Add(item.DeviceId);
                    }
                }
            }
        }

        public bool CanGoForward
        {
            get
            {
                // Forward is blocked while the wizard shows its wait indicator or while any listed
                // item holds a password the validator rejected.
                bool value = this.Parent.IsWaitIndicatorVisible == false && this.CredentialItems.Any(x => x.HasInvalidPassword) == false;
                return value;
            }
        }

        public void OnGoForward(System.ComponentModel.CancelEventArgs e)
        {
        }

        public bool CanGoBack
        {
            get
            {
                return this.Parent.IsWaitIndicatorVisible == false;
            }
        }

        public void OnGoBack(System.ComponentModel.CancelEventArgs e)
        {
        }

        #endregion

        /// <summary>
        /// Supplies the items this page lists; PopulateList calls it on every load.
        /// </summary>
        protected abstract List<T> GetPageSpecificCredentialItems();
    }
}
