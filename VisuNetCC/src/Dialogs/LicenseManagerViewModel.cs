/*
 * Holds the in-memory license list behind a license manager dialog and lets the user import,
 * export, add, delete and assign licenses to devices for the 6.0 and 5.0 license versions. The
 * constructor loads the list from the database through RefreshData. Every command that changes the
 * list calls RefreshItems, which recomputes each item's issue status, rebuilds the per-type counts
 * for both versions and reloads both device lists from the database. Nothing here fills the
 * Selected collections; their change events only keep the two assign-button flags current.
 * Commands set IsDirty, and OnClose combines it with PressedDialogButton to set SaveChanges or
 * cancel the close.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using VisuNetCC.Db.Interfaces;
using VisuNetCC.Db.Models;
using VisuNetCC.DataTypes.LicenseItems;
using VisuNetCC.DataTypes.DeviceItems;
using VisuNetCC.Infrastructure;
using VisuNetCC.Interfaces;
using System.Windows;
using DevExpress.Mvvm.Native;
using VisuNetCC.Properties;
using DevExpress.Mvvm;
using DevExpress.Mvvm.DataAnnotations;
using DevExpress.Mvvm.POCO;
using System.IO;
using VisuNetCC.DataTypes;
using VisuNetCC4.Shared.Services;
using Microsoft.EntityFrameworkCore;
using VisuNetCC.Commands.RMDevice;
using VisuNetCC.Db.Properties;
using Enums = VisuNetCC.Db.Properties.Enums;

namespace VisuNetCC.Dialogs
{
    /// <summary>
    /// Marked for DevExpress POCO generation; Create builds the generated subclass, in which each
    /// [Command] method is exposed as a bindable command.
    /// </summary>
    [POCOViewModel]
    public class LicenseManagerViewModel : ViewModelBase, IDbDataAware, IDisposable, IDocumentContent
    {
        #region P R I V A T E   F I E L D S

        /// <summary>
        /// Hands out database contexts; each query here opens one in a using block and disposes it
        /// before items are built, so no context outlives a method.
        /// </summary>
        private readonly IDbProvider dbProvider;
        /// <summary>
        /// Collapsed while the filter panel is narrow; FilterWidth, HideFilter and ShowFilter keep
        /// it opposite to showFilterVisibility.
        /// </summary>
        private Visibility hideFilterVisibility;

        private Visibility showFilterVisibility;

        /// <summary>
        /// Builds LicenseManagerItem rows either from a database license id (PopulateLicensesList)
        /// or from a new key plus a version list (Add).
        /// </summary>
        private readonly ILicenseManagerItemFactory licenseManagerItemFactory;
        private readonly ILicenseFileService licenseFileService;
        /// <summary>
        /// Not set in the constructor: OnViewLoaded fills it, and Import uses it without a null
        /// check, so Import needs the view to have loaded first.
        /// </summary>
        private IOpenFileDialogService openFileDialogService;
        private readonly IMessageBoxService messageBoxService;
        private ISaveFileDialogService saveFileDialogService;

        /// <summary>
        /// Turns a device id into a LicenseDeviceItem for the available-device lists.
        /// </summary>
        private readonly IDeviceItemFactory deviceItemFactory;
        private bool duplicatedLicenseFound;
        private readonly IDialogService dialogService;

        #endregion P R I V A T E   F I E L D S

        #region P U B L I C   P R O P E R T I E S

        /// <summary>
        /// Read by OnClose, where OK means changes are kept without asking. OnClose resets it to
        /// None when the user cancels the close, so the next close attempt asks again. Nothing in
        /// this class sets it to OK.
        /// </summary>
        public MessageBoxResult PressedDialogButton;
        /// <summary>
        /// Starts at 22 pixels, the closed width, which matches the visibility defaults the
        /// constructor sets.
        /// </summary>
        private GridLength filterWidth = new GridLength(22);

        /// <summary>
        /// The whole working set of license rows for both versions and all types; the database is
        /// only read into it, and Export, the counts and the status checks all work on this list.
        /// </summary>
        public ObservableCollection<LicenseManagerItem> Licenses { get; set; } =
            new ObservableCollection<LicenseManagerItem>();

        /// <summary>
        /// One summary row per license type that has at least one "6.0" item, with total, free and
        /// assigned counts; rebuilt by RefreshAvailableLicensesShell6.
        /// </summary>
        public ObservableCollection<LicenseManagerTypeItem> AvailableLicensesShell6 { get; set; } =
            new ObservableCollection<LicenseManagerTypeItem>();

        /// <summary>
        /// AssignShell6 reads this selection, and every change to it re-evaluates
        /// IsAssignShell6LicensesButtonEnabled.
        /// </summary>
        public ObservableCollection<LicenseManagerTypeItem> SelectedLicensesShell6 { get; set; } =
            new ObservableCollection<LicenseManagerTypeItem>();

        /// <summary>
        /// Devices whose last shell version starts with "6.", reloaded from the database on every
        /// RefreshItems.
        /// </summary>
        public ObservableCollection<LicenseDeviceItem> AvailableDevicesShell6 { get; set; } =
            new ObservableCollection<LicenseDeviceItem>();

        public ObservableCollection<LicenseDeviceItem> SelectedDevicesShell6 { get; set; } =
            new ObservableCollection<LicenseDeviceItem>();

        /// <summary>
        /// These four collections mirror the Shell6 ones for "5.0" licenses and devices whose last
        /// shell version starts with "5.".
        /// </summary>
        public ObservableCollection<LicenseManagerTypeItem> AvailableLicensesShell5 { get; set; } =
            new ObservableCollection<LicenseManagerTypeItem>();

        public ObservableCollection<LicenseManagerTypeItem> SelectedLicensesShell5 { get; set; } =
            new ObservableCollection<LicenseManagerTypeItem>();

        public ObservableCollection<LicenseDeviceItem> AvailableDevicesShell5 { get; set; } =
            new ObservableCollection<LicenseDeviceItem>();

        public ObservableCollection<LicenseDeviceItem> SelectedDevicesShell5 { get; set; } =
            new ObservableCollection<LicenseDeviceItem>();

        #endregion P U B L I C   P R O P E R T I E S

        #region C O N S T R U C T O R S

        /// <summary>
        /// Takes its services from the IoC container, so those registrations must exist before
        /// construction. The CollectionChanged handlers are needed because the two button flags are
        /// computed properties with no backing field, so nothing else would raise their change
        /// notification. RefreshData runs after the factories are set and fills the list and every
        /// derived collection.
        /// </summary>
        public LicenseManagerViewModel()
        {
            dbProvider = IoC.Instance.Get<IDbProvider>();

            licenseManagerItemFactory = IoC.Instance.Get<ILicenseManagerItemFactory>();
            licenseFileService = IoC.Instance.Get<ILicenseFileService>();

            messageBoxService = IoC.Instance.Get<IMessageBoxService>();

            deviceItemFactory = IoC.Instance.Get<IDeviceItemFactory>();

            dialogService = IoC.Instance.Get<IDialogService>();

            HideFilterVisibility = Visibility.Collapsed;
            ShowFilterVisibility = Visibility.Visible;

            SelectedLicensesShell6.CollectionChanged += (sender, args) =>
            {
                RaisePropertiesChanged(nameof(IsAssignShell6LicensesButtonEnabled));
            };


            SelectedDevicesShell6.CollectionChanged += (sender, args) =>
            {
                RaisePropertiesChanged(nameof(IsAssignShell6LicensesButtonEnabled));
            };

            SelectedLicensesShell5.CollectionChanged += (sender, args) =>
            {
                RaisePropertiesChanged(nameof(IsAssignShell5LicensesButtonEnabled));
            };

            SelectedDevicesShell5.CollectionChanged += (sender, args) =>
            {
                RaisePropertiesChanged(nameof(IsAssignShell5LicensesButtonEnabled));
            };

            RefreshData();
            RegisterMessages();
        }

        #endregion C O N S T R U C T O R S

        /// <summary>
        /// Use this rather than new: ViewModelSource.Create returns the DevExpress-generated
        /// subclass, where GetService and the [Command] methods work.
        /// </summary>
        public static LicenseManagerViewModel Create()
        {
            return ViewModelSource.Create(() => new LicenseManagerViewModel());
        }

        #region C O M M A N D S

        [Command]
        public void OnViewLoaded()
        {
            // The dialog services come from the view, so they can only be fetched once it has
            // loaded; before this runs, both fields are null.
            openFileDialogService = this.GetService<IOpenFileDialogService>();
            saveFileDialogService = this.GetService<ISaveFileDialogService>();
        }

        #endregion C O M M A N D S

        #region P U B L I C   P R O P E R T I E S

        /// <summary>
        /// True only when at least one type and one device are selected; for example, 2 types and 0
        /// devices gives false.
        /// </summary>
        public bool IsAssignShell6LicensesButtonEnabled => SelectedLicensesShell6.Count > 0 && SelectedDevicesShell6.Count > 0;

        public bool IsAssignShell5LicensesButtonEnabled => SelectedLicensesShell5.Count > 0 && SelectedDevicesShell5.Count > 0;

        public Visibility HideFilterVisibility
        {
            get => hideFilterVisibility;
            set => SetProperty(ref hideFilterVisibility, value, nameof(HideFilterVisibility));
        }

        public Visibility ShowFilterVisibility
        {
            get => showFilterVisibility;
            set => SetProperty(ref showFilterVisibility, value, nameof(ShowFilterVisibility));
        }

        /// <summary>
        /// The setter stores the width first, then derives both toggle visibilities from it. Any
        /// width above 22 counts as open: 270 from ShowFilter shows the hide toggle. A width of 22
        /// or less counts as closed. Only the numeric value is compared, not the unit.
        /// </summary>
        public GridLength FilterWidth
        {
            get => filterWidth;
            set
            {
                SetProperty(ref filterWidth, value, nameof(FilterWidth));

                if (value.Value > 22)
                {
                    ShowFilterVisibility = Visibility.Collapsed;
                    HideFilterVisibility = Visibility.Visible;
                }
                else
                {
                    ShowFilterVisibility = Visibility.Visible;
                    HideFilterVisibility = Visibility.Collapsed;
                }
            }
        }

        /// <summary>
        /// Set only by RefreshLicenseStatus: true when any non-demo row shares its key with another
        /// row.
        /// </summary>
        public bool DuplicatedLicenseFound
        {
            get => duplicatedLicenseFound;
            set => SetProperty(ref duplicatedLicenseFound, value, nameof(DuplicatedLicenseFound));
        }

        /// <summary>
        /// Set by every command that changes Licenses or an assignment, and never cleared in this
        /// class; OnClose only decides about saving when it is true.
        /// </summary>
        public bool IsDirty { get; set; }

        /// <summary>
        /// Result of OnClose. It stays unchanged when the list is clean, or when the save question
        /// returns something other than Yes, No or Cancel.
        /// </summary>
        public bool SaveChanges { get; set; }

        #endregion P U B L I C   P R O P E R T I E S

        #region C O M M A N D S

        /// <summary>
        /// Asks for a license file, then adds each item the license file service reads from it.
        /// Cancelling the dialog or picking a file that does not exist returns before anything
        /// changes. A read failure is logged and shown, but items added before the exception stay,
        /// and RefreshItems and IsDirty still run.
        /// </summary>
        [Command]
        public void Import()
        {
            string filePath = null;
            openFileDialogService.Filter = Strings.LicenseManagerViewModel_Export_Filter;
            openFileDialogService.FilterIndex = 1;
            openFileDialogService.Title = Strings.LicenseManagerViewModel_Import_Title;

            if (openFileDialogService.ShowDialog())
            {
                // The Exists check catches a path entered in the dialog that points to no file.
                FileInfo selectedFile = new FileInfo(openFileDialogService.File.GetFullName());
                if (!selectedFile.Exists || string.IsNullOrEmpty(selectedFile?.FullName))
                {
                    Log.Debug(this, "No License File selected. Exit import license.");
                    return;
                }

                filePath = selectedFile.FullName;
            }
            else
            {
                Log.Debug(this, "No License File selected. Cancel import license.");
                return;
            }

            if (string.IsNullOrEmpty(filePath))
            {
                Log.Debug(this, "Could not get the file path of the license file.");
                return;
            }

            try
            {
                foreach (LicenseManagerItem currentLicenseItem in licenseFileService.ImportLicenseFile(filePath))
                {
                    // An imported key is skipped when the same key is already in the list. Demo
                    // and development items never match this check, so they are added every time they
                    // are imported.
                    if (!Licenses.Any(x => x.LicenseKey == currentLicenseItem.LicenseKey &&
                                           currentLicenseItem.LicenseType != LicenseType.DemoPro &&
                                           currentLicenseItem.LicenseType != LicenseType.DemoCC &&
                                           currentLicenseItem.LicenseType != LicenseType.DemoDRDC &&
                                           currentLicenseItem.LicenseType != LicenseType.Development))
                    {
                        Licenses.Add(currentLicenseItem);
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error(this, "Could not import license file.", ex);
                messageBoxService.Show(Strings.LicenseManagerViewModel_Import_ErrorText,
                    Strings.LicenseManagerViewModel_Import_ErrorTitle, MessageBoxButton.OK, MessageBoxImage.Error);
            }

            // Runs even after a failed import, so statuses and counts match whatever was added.
            RefreshItems();
            IsDirty = true;
        }

        /// <summary>
        /// Writes the whole Licenses list, including duplicated and invalid rows, to a file chosen
        /// in the save dialog. Unlike Import, it does not require the file to exist, since the
        /// target may be new. Exporting leaves IsDirty as it is.
        /// </summary>
        [Command]
        public void Export()
        {
            string filePath = null;
            saveFileDialogService.Filter = Strings.LicenseManagerViewModel_Export_Filter;
            saveFileDialogService.FilterIndex = 1;
            saveFileDialogService.Title = Strings.LicenseManagerViewModel_Export_ExportTitle;
            saveFileDialogService.DefaultExt = Strings.LicenseManagerViewModel_Export_Ext;
            saveFileDialogService.DefaultFileName = Strings.LicenseManagerViewModel_Export_DefaultName;

            if (saveFileDialogService.ShowDialog())
            {
                FileInfo selectedFile = new FileInfo(saveFileDialogService.File.GetFullName());
                if (string.IsNullOrEmpty(selectedFile?.FullName))
                {
                    Log.Debug(this, "No License File selected. Exit export license.");
                    return;
                }

                filePath = selectedFile.FullName;
            }
            else
            {
                Log.Debug(this, "No License File selected. Cancel export license.");
                return;
            }

            if (string.IsNullOrEmpty(filePath))
            {
                Log.Debug(this, "Could not get the file path of the license file.");
                return;
            }

            try
            {
                Log.Debug(this, "Export licenses to " + filePath);
                // ToList hands the service a new List holding the current rows rather than the
                // observable collection itself.
                licenseFileService.ExportLicenseFile(filePath, Licenses.ToList());
                Log.Debug(this, "Export done");
            }
            catch (Exception ex)
            {
                Log.Error(this, "Could not export license file.", ex);
                messageBoxService.Show("Error on License File export. See Log for more information.",
                    "Error on License File export", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Lets the user enter one or more new keys through AddMultipleLicensesCommand, which
        /// receives the keys already in the list and both supported versions. A null or empty
        /// result means there is nothing to add. Each returned key becomes an item through the
        /// factory. If one fails, the items added before it remain and the error is shown.
        /// </summary>
        [Command]
        public void Add()
        {
            // Built once so the command and the factory receive the same 6.0 and 5.0 entries.
            var license = new List<Version> { new Version(6, 0), new Version(5, 0) };
            var licenseKeyList = Licenses.Select(x => x.LicenseKey).ToList();
            var newLicenseKeyList = IoC.Instance.Get<AddMultipleLicensesCommand>().Execute(licenseKeyList, license);

            if (newLicenseKeyList == null || newLicenseKeyList.Count <= 0)
            {
                Log.Debug(this, "Returned license is null. Dialog maybe canceled.");
                return;
            }

            try
            {
                foreach (var licenseKey in newLicenseKeyList)
                {
                    LicenseManagerItem licenseManagerItemByLicenseKey = licenseManagerItemFactory.CreateItemByLicenseKey(licenseKey, license);
                    Licenses.Add(licenseManagerItemByLicenseKey);
                }
            }
            catch (Exception ex)
            {
                Log.Error(this, "Could not add license.", ex);
                messageBoxService.Show(Strings.LicenseManagerViewModel_Add_ErrorText,
                    Strings.LicenseManagerViewModel_Add_ErrorTitle, MessageBoxButton.OK, MessageBoxImage.Error);
            }

            RefreshItems();
            IsDirty = true;
        }

        /// <summary>
        /// Shows the info dialog with a single OK button; a fresh LicenseManagerInfoViewModel is
        /// made on each call and nothing is read back from it.
        /// </summary>
        [Command]
        public virtual void Info()
        {
            UICommand uiCommand = new UICommand()
            {
                Caption = Strings.DialogButton_Okay,
                IsDefault = true,
                IsCancel = false,
                Id = MessageBoxResult.OK,
                Tag = MessageBoxResult.OK
            };


            LicenseManagerInfoViewModel dialogViewModel = new LicenseManagerInfoViewModel();

            dialogService.ShowDialog(
                dialogCommands: new UICommand[] { uiCommand },
                title: "Info",
                documentType: "LicenseManagerInfoDialog",
                viewModel: dialogViewModel);
        }

        /// <summary>
        /// Removes the given row only when the user answers Yes to a warning that names its key.
        /// Any other answer leaves both the list and IsDirty untouched.
        /// </summary>
        [Command]
        public void DeleteLicenseItem(LicenseManagerItem item)
        {
            string content = string.Format(Strings.LicenseManagerViewModel_DeleteLicenseItem_Text, item.LicenseKey);

            if (messageBoxService.ShowMessage(content, Strings.LicenseManagerViewModel_DeleteLicenseItem_Title,
                    MessageButton.YesNo,
                    MessageIcon.Warning) == MessageResult.Yes)
            {
                Log.Debug(this, "Remove License Key");
                Licenses.Remove(item);

                RefreshItems();
                IsDirty = true;
            }
        }

        /// <summary>
        /// Setting FilterWidth to 22 pixels puts the panel in its closed state, and the closed pair
        /// of visibilities is set as well.
        /// </summary>
        [Command]
        public void HideFilter()
        {
            FilterWidth = new GridLength(22, GridUnitType.Pixel);
            HideFilterVisibility = Visibility.Collapsed;
            ShowFilterVisibility = Visibility.Visible;
        }

        /// <summary>
        /// 270 pixels is above the 22-pixel threshold in FilterWidth, so the panel counts as open.
        /// </summary>
        [Command]
        public void ShowFilter()
        {
            FilterWidth = new GridLength(270, GridUnitType.Pixel);
            ShowFilterVisibility = Visibility.Collapsed;
            HideFilterVisibility = Visibility.Visible;
        }

        /// <summary>
        /// Resets one row to unassigned. -1 is the marker AssignShell6Action and AssignShell5Action
        /// look for when they pick a free license, and the counts treat any id not above 0 as free.
        /// Refreshes and marks the list dirty on every call.
        /// </summary>
        [Command]
        public void RemoveShellAssignment(LicenseManagerItem item)
        {
            Log.Debug(this, "Remove Assignment");

            item.AssignedDeviceId = -1;
            item.AssignedDeviceName = null;
            item.AssignedDeviceDescription = null;
            item.AssignedDeviceSerial = null;
            item.AssignedDeviceGroup = null;

            RefreshItems();
            IsDirty = true;
        }

        /// <summary>
        /// Returns the raw Yes/No/Cancel answer; OnClose maps it to SaveChanges or cancels the
        /// close.
        /// </summary>
        public MessageBoxResult AskForSaveChanges()
        {
            return messageBoxService.Show(Strings.LicenseManagerViewModel_AskForSaveChanges_Text,
                Strings.LicenseManagerViewModel_AskForSaveChanges_Title, MessageBoxButton.YesNoCancel,
                MessageBoxImage.Question);
        }

        #endregion C O M M A N D S

        #region M E T H O D S

        /// <summary>
        /// Replaces the whole list with items built from the given database ids, in their given
        /// order. An id the factory cannot turn into an item is logged and skipped, so the list can
        /// end up shorter than the id list. Ends with RefreshItems so the derived collections
        /// match.
        /// </summary>
        private void PopulateLicensesList(List<int> allLicenseIdsFromDb)
        {
            Licenses.Clear();

            foreach (var currentLicenseId in allLicenseIdsFromDb)
            {
                try
                {
                    LicenseManagerItem licenseManagerItemByLicenseFromDb = licenseManagerItemFactory.CreateItemByLicenseFromDb(currentLicenseId);
                    Licenses.Add(licenseManagerItemByLicenseFromDb);
                }
                catch (Exception ex)
                {
                    Log.Error(this, "Could add license.", ex);
                }
            }

            RefreshItems();
        }

        /// <summary>
        /// Status comes first and uses only Licenses. The type counts read AssignedDeviceId from
        /// the same list, and each device list opens its own database context. Every change to
        /// Licenses or to an assignment must end with this call, or the shown counts and the
        /// FreeLicenseCount used by the pre-checks go stale.
        /// </summary>
        private void RefreshItems()
        {
            RefreshLicenseStatus();
            RefreshAvailableLicensesShell6();
            RefreshAvailableDevicesShell6();
            RefreshAvailableLicensesShell5();
            RefreshAvailableDevicesShell5();
        }

        /// <summary>
        /// The checks run in priority order: demo/development first, then duplicate, then invalid. A
        /// demo key is therefore never reported as a duplicate. A duplicate is reported on every
        /// copy and hides any invalid state.
        /// </summary>
        private void RefreshLicenseStatus()
        {
            bool foundDuplicatedLicense = false;
            foreach (var currentLicense in Licenses)
            {
                if (currentLicense.LicenseType == LicenseType.DemoPro ||
                    currentLicense.LicenseType == LicenseType.DemoCC ||
                    currentLicense.LicenseType == LicenseType.DemoDRDC ||
                    currentLicense.LicenseType == LicenseType.Development)
                {
                    currentLicense.LicenseManagerItemIssueType = LicenseManagerItemIssueType.DemoLicense;
                    currentLicense.IssueDescription = Strings.LicenseManagerViewModel_RefreshLicenseStatus_IssueDemo;
                    continue;
                }

                // Counts every row with this key, demo rows included. Example: keys K, K and L
                // give two K rows, so both are marked duplicated and DuplicatedLicenseFound
                // becomes true, while L goes on to the validity check.
                if (Licenses.Where(x => x.LicenseKey == currentLicense.LicenseKey).ToList().Count > 1)
                {
                    currentLicense.LicenseManagerItemIssueType = LicenseManagerItemIssueType.DuplicatedLicense;
                    currentLicense.IssueDescription =
                        Strings.LicenseManagerViewModel_RefreshLicenseStatus_IssueDuplicated;
                    foundDuplicatedLicense = true;
                }
                else if (!LicenseInformationService.IsValidLicense(currentLicense.LicenseKey,
                             Version.Parse(currentLicense.LicenseVersion)))
                {
                    // Reached when IsValidLicense rejects the key for its parsed version.
                    // Version.Parse throws on a LicenseVersion that is not a version string, and
                    // nothing in this method catches that.
                    currentLicense.LicenseManagerItemIssueType = LicenseManagerItemIssueType.InvalidLicense;
                    currentLicense.IssueDescription = Strings.LicenseManagerViewModel_RefreshLicenseStatus_IssueInvalid;
                }
                else
                {
                    currentLicense.LicenseManagerItemIssueType = LicenseManagerItemIssueType.None;
                    currentLicense.IssueDescription = Strings.LicenseManagerViewModel_RefreshLicenseStatus_IssueValid;
                }
            }

            // Assigned once after the loop. It goes back to false when no duplicates remain.
            DuplicatedLicenseFound = foundDuplicatedLicense;
        }

        /// <summary>
        /// Builds one summary row, in enum order, for each LicenseType with at least one item whose
        /// LicenseVersion is exactly "6.0". Free counts items whose AssignedDeviceId is not above
        /// 0, assigned counts those above 0, so the two always add up to the total. Example: three
        /// "6.0" rows of one type, one assigned to device 12, give total 3, free 2, assigned 1.
        /// </summary>
        protected void RefreshAvailableLicensesShell6()
        {
            AvailableLicensesShell6.Clear();

            foreach (var currentUsedLicense in
                     Enum.GetValues(typeof(LicenseType)).Cast<LicenseType>()
                         .ToList()
                         .Where(x => Licenses.Any(y => y.LicenseVersion == "6.0" && y.LicenseType == x)).ToList())
            {
                LicenseManagerTypeItem availableType = new LicenseManagerTypeItem
                {
                    LicenseType = currentUsedLicense,
                    LicenseTypeName = Enums.ResourceManager.GetString(string.Format("LicenseType_{0}", currentUsedLicense)) ?? currentUsedLicense.ToString(),
                    TotalLicenseCount = Licenses.Count(x => x.LicenseVersion == "6.0" && x.LicenseType == currentUsedLicense),
                    FreeLicenseCount = Licenses.Count(x =>
                        x.LicenseVersion == "6.0" && x.LicenseType == currentUsedLicense && !(x.AssignedDeviceId > 0)),
                    AssignedLicenseCount = Licenses.Count(x =>
                        x.LicenseVersion == "6.0" && x.LicenseType == currentUsedLicense && x.AssignedDeviceId > 0)
                };
                AvailableLicensesShell6.Add(availableType);
            }
        }

        /// <summary>
        /// Same computation as RefreshAvailableLicensesShell6, for items whose LicenseVersion is
        /// exactly "5.0".
        /// </summary>
        protected void RefreshAvailableLicensesShell5()
        {
            AvailableLicensesShell5.Clear();

            foreach (var currentUsedLicense in
                     Enum.GetValues(typeof(LicenseType)).Cast<LicenseType>()
                         .ToList()
                         .Where(x => Licenses.Any(y => y.LicenseVersion == "5.0" && y.LicenseType == x)).ToList())
            {
                LicenseManagerTypeItem availableType = new LicenseManagerTypeItem
                {
                    LicenseType = currentUsedLicense,
                    LicenseTypeName = Enums.ResourceManager.GetString(string.Format("LicenseType_{0}", currentUsedLicense)) ?? currentUsedLicense.ToString(),
                    TotalLicenseCount = Licenses.Count(x => x.LicenseVersion == "5.0" && x.LicenseType == currentUsedLicense),
                    FreeLicenseCount = Licenses.Count(x =>
                        x.LicenseVersion == "5.0" && x.LicenseType == currentUsedLicense && !(x.AssignedDeviceId > 0)),
                    AssignedLicenseCount = Licenses.Count(x =>
                        x.LicenseVersion == "5.0" && x.LicenseType == currentUsedLicense && x.AssignedDeviceId > 0)
                };
                AvailableLicensesShell5.Add(availableType);
            }
        }

        /// <summary>
        /// Keeps only devices with offline data whose LastShellVersion starts with "6.", so a
        /// device with no offline data or no recorded version never appears. Only ids are queried,
        /// and the context is disposed before the factory builds each item from its id.
        /// </summary>
        protected void RefreshAvailableDevicesShell6()
        {
            AvailableDevicesShell6.Clear();

            List<int> allDevicesWithLastShellVersionSet500To600 = null;

            using (Db.Db dbContext = dbProvider.GetDb())
            {
                allDevicesWithLastShellVersionSet500To600 = dbContext.Devices
                    .Include(x => x.OfflineData)
                    .Where(x => x.OfflineData != null &&
                                x.OfflineData.LastShellVersion != null && x.OfflineData.LastShellVersion.StartsWith("6."))
                    .Select(x => x.Id).ToList();
            }

            foreach (var currentDeviceId in allDevicesWithLastShellVersionSet500To600)
            {
                AvailableDevicesShell6.Add(deviceItemFactory.CreateItem<LicenseDeviceItem>(currentDeviceId));
            }
        }

        /// <summary>
        /// Same as RefreshAvailableDevicesShell6 with the "5." prefix; a version such as "5.2.1"
        /// matches.
        /// </summary>
        protected void RefreshAvailableDevicesShell5()
        {
            AvailableDevicesShell5.Clear();

            List<int> allDevicesWithLastShellVersionSet500To600 = null;

            using (Db.Db dbContext = dbProvider.GetDb())
            {
                allDevicesWithLastShellVersionSet500To600 = dbContext.Devices
                    .Include(x => x.OfflineData)
                    .Where(x => x.OfflineData != null &&
                                x.OfflineData.LastShellVersion != null && x.OfflineData.LastShellVersion.StartsWith("5."))
                    .Select(x => x.Id).ToList();
            }

            foreach (var currentDeviceId in allDevicesWithLastShellVersionSet500To600)
            {
                AvailableDevicesShell5.Add(deviceItemFactory.CreateItem<LicenseDeviceItem>(currentDeviceId));
            }
        }

        /// <summary>
        /// Assigns a free "6.0" license of each selected type to each selected device. The
        /// pre-check runs first and shows its own message on failure. Data changes only after a
        /// passed check, followed by RefreshItems and IsDirty.
        /// </summary>
        [Command]
        public void AssignShell6()
        {
            Log.Debug(this, "Assign Shell 6 Licenses.");

            var preCheckPassed = AssignShell6PreCheck();

            if (!preCheckPassed)
            {
                Log.Debug(this, "PreCheck failed.");
                return;
            }

            AssignShell6Action();

            RefreshItems();
            IsDirty = true;
        }

        /// <summary>
        /// After a Yes confirmation, clears every "6.0" row assigned to a device id above 0.
        /// RemoveShellAssignment changes item properties, not the Licenses collection, so the query
        /// can be enumerated while it runs; it also refreshes and sets IsDirty for each row. With
        /// no assigned rows, nothing changes.
        /// </summary>
        [Command]
        public void UnassignShell6()
        {
            Log.Debug(this, "Unassign all Shell 6 Licenses.");

            if (messageBoxService.Show("Are you sure you want to unassign all Licenses?", "Unassign all Licenses", MessageBoxButton.YesNo, MessageBoxImage.Question) != MessageBoxResult.Yes)
            {
                return;
            }

            foreach (LicenseManagerItem currentLicenseItem in
                     Licenses.Where(x => x.LicenseVersion == "6.0" && x.AssignedDeviceId > 0))
            {
                RemoveShellAssignment(currentLicenseItem);
            }
        }

        /// <summary>
        /// Fails with a message when no type or no device is selected, or when a selected type has
        /// fewer free licenses than it needs. Devices that already hold that type need no new
        /// license. Example: 3 selected devices, one already holding the type, need 2; with
        /// FreeLicenseCount 1 the check fails and reports 2 and 1.
        /// </summary>
        private bool AssignShell6PreCheck()
        {
            if (SelectedLicensesShell6.Count <= 0)
            {
                Log.Error(this, Strings.LicenseManagerViewModel_AssignShell6PreCheck_ErrorText1, null);
                messageBoxService.Show(Strings.LicenseManagerViewModel_AssignShell6PreCheck_ErrorText1, Strings.LicenseManagerViewModel_AssignShell6PreCheck_ErrorTitle1, MessageBoxButton.OK, MessageBoxImage.Error);
                return false;
            }

            if (SelectedDevicesShell6.Count <= 0)
            {
                Log.Error(this, Strings.LicenseManagerViewModel_AssignShell6PreCheck_ErrorText2, null);
                messageBoxService.Show(Strings.LicenseManagerViewModel_AssignShell6PreCheck_ErrorText2, Strings.LicenseManagerViewModel_AssignShell6PreCheck_ErrorTitle2, MessageBoxButton.OK, MessageBoxImage.Error);
                return false;
            }

            foreach (LicenseManagerTypeItem currentSelectedLicense in SelectedLicensesShell6)
            {
                // Matches on type and device only, not on version, so any row of this type
                // assigned to a selected device is counted.
                int alreadyAssignedCount = Licenses.Count(x => x.LicenseType == currentSelectedLicense.LicenseType &&
                                                               SelectedDevicesShell6.Any(y => y.DeviceId == x.AssignedDeviceId));

                int needFreeLicenseCount = SelectedDevicesShell6.Count - alreadyAssignedCount;

                if (currentSelectedLicense.FreeLicenseCount < needFreeLicenseCount)
                {
                    var error = string.Format(Strings.LicenseManagerViewModel_AssignShell6PreCheck_ErrorText3,
                        currentSelectedLicense.LicenseTypeName, needFreeLicenseCount,
                        currentSelectedLicense.FreeLicenseCount);

                    Log.Error(this, error, null);
                    messageBoxService.Show(
                        error,
                        Strings.LicenseManagerViewModel_AssignShell6PreCheck_ErrorTitle3, MessageBoxButton.OK,
                        MessageBoxImage.Error);
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// For each selected type and device pair, skips a device that already holds a row of that
        /// type. Otherwise it takes the first "6.0" row of that type whose AssignedDeviceId is -1
        /// and copies the device's id, name, description, serial and group onto it. Each assignment
        /// fills that row's id, so the next device gets the next free row. First throws if no such
        /// row exists.
        /// </summary>
        private void AssignShell6Action()
        {
            foreach (LicenseManagerTypeItem currentSelectedLicense in SelectedLicensesShell6)
            {
                foreach (LicenseDeviceItem currentSelectedDevice in SelectedDevicesShell6)
                {
                    if (Licenses.Any(x => x.LicenseType == currentSelectedLicense.LicenseType && x.AssignedDeviceId == currentSelectedDevice.DeviceId))
                    {
                        continue;
                    }

                    var firstFreeLicense = Licenses.First(x =>
                        x.LicenseVersion == "6.0" && x.LicenseType == currentSelectedLicense.LicenseType && x.AssignedDeviceId == -1);
                    firstFreeLicense.AssignedDeviceId = currentSelectedDevice.DeviceId;
                    firstFreeLicense.AssignedDeviceName = currentSelectedDevice.Name;
                    firstFreeLicense.AssignedDeviceDescription = currentSelectedDevice.Description;
                    firstFreeLicense.AssignedDeviceSerial = currentSelectedDevice.Serial;
                    firstFreeLicense.AssignedDeviceGroup = currentSelectedDevice.DeviceGroupName;
                }
            }
        }

        /// <summary>
        /// Same flow as AssignShell6, using the 5.0 selections and rows.
        /// </summary>
        [Command]
        public void AssignShell5()
        {
            Log.Debug(this, "Assign Shell 5 Licenses.");

            var preCheckPassed = AssignShell5PreCheck();

            if (!preCheckPassed)
            {
                Log.Debug(this, "PreCheck failed.");
                return;
            }

            AssignShell5Action();

            RefreshItems();
            IsDirty = true;
        }

        /// <summary>
        /// Same as UnassignShell6, for rows whose LicenseVersion is "5.0".
        /// </summary>
        [Command]
        public void UnassignShell5()
        {
            Log.Debug(this, "Unassign all Shell 5 Licenses.");

            if (messageBoxService.Show("Are you sure you want to unassign all Licenses?", "Unassign all Licenses", MessageBoxButton.YesNo, MessageBoxImage.Question) != MessageBoxResult.Yes)
            {
                return;
            }

            foreach (LicenseManagerItem currentLicenseItem in
                     Licenses.Where(x => x.LicenseVersion == "5.0" && x.AssignedDeviceId > 0))
            {
                RemoveShellAssignment(currentLicenseItem);
            }
        }

        /// <summary>
        /// Same checks and arithmetic as AssignShell6PreCheck, on the 5.0 selections; its messages
        /// are fixed English text rather than resource strings.
        /// </summary>
        private bool AssignShell5PreCheck()
        {
            if (SelectedLicensesShell5.Count <= 0)
            {
                Log.Error(this, "Could not assign Licenses to Devices.\nNo License Type selected.", null);
                messageBoxService.Show("Could not assign Licenses to Devices.\nNo License Type selected.", "Assign License Failed", MessageBoxButton.OK, MessageBoxImage.Error);
                return false;
            }

            if (SelectedDevicesShell5.Count <= 0)
            {
                Log.Error(this, "Could not assign Licenses to Devices.\nNo Device selected.", null);
                messageBoxService.Show("Could not assign Licenses to Devices.\nNo Device selected.", "Assign License Failed", MessageBoxButton.OK, MessageBoxImage.Error);
                return false;
            }

            foreach (LicenseManagerTypeItem currentSelectedLicense in SelectedLicensesShell5)
            {
                int alreadyAssignedCount = Licenses.Count(x => x.LicenseType == currentSelectedLicense.LicenseType &&
                                                               SelectedDevicesShell5.Any(y => y.DeviceId == x.AssignedDeviceId));

                int needFreeLicenseCount = SelectedDevicesShell5.Count - alreadyAssignedCount;

                if (currentSelectedLicense.FreeLicenseCount < needFreeLicenseCount)
                {
                    Log.Error(this,
                        string.Format(
                            "Could not assign Licenses to Devices.\nNot enough free Licenses of the type '{0}'.\nNeeded free Licenses for the Selected Devices {1} - Free Licenses {2}",
                            currentSelectedLicense.LicenseTypeName, needFreeLicenseCount,
                            currentSelectedLicense.FreeLicenseCount), null);
                    messageBoxService.Show(
                        string.Format(
                            "Could not assign Licenses to Devices.\nNot enough free Licenses of the type '{0}'.\nNeeded free Licenses for the Selected Devices {1} - Free Licenses {2}",
                            currentSelectedLicense.LicenseTypeName, needFreeLicenseCount,
                            currentSelectedLicense.FreeLicenseCount), "Assign License Failed", MessageBoxButton.OK,
                        MessageBoxImage.Error);
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Same as AssignShell6Action, picking free rows whose LicenseVersion is "5.0".
        /// </summary>
        private void AssignShell5Action()
        {
            foreach (LicenseManagerTypeItem currentSelectedLicense in SelectedLicensesShell5)
            {
                foreach (LicenseDeviceItem currentSelectedDevice in SelectedDevicesShell5)
                {
                    if (Licenses.Any(x => x.LicenseType == currentSelectedLicense.LicenseType && x.AssignedDeviceId == currentSelectedDevice.DeviceId))
                    {
                        continue;
                    }

                    var firstFreeLicense = Licenses.First(x =>
                        x.LicenseVersion == "5.0" && x.LicenseType == currentSelectedLicense.LicenseType && x.AssignedDeviceId == -1);
                    firstFreeLicense.AssignedDeviceId = currentSelectedDevice.DeviceId;
                    firstFreeLicense.AssignedDeviceName = currentSelectedDevice.Name;
                    firstFreeLicense.AssignedDeviceDescription = currentSelectedDevice.Description;
                    firstFreeLicense.AssignedDeviceSerial = currentSelectedDevice.Serial;
                    firstFreeLicense.AssignedDeviceGroup = currentSelectedDevice.DeviceGroupName;
                }
            }
        }

        #endregion M E T H O D S

        #region I D b D a t a A w a r e   I M P L E M E N T A T I O N

        /// <summary>
        /// Reads only the ids of all stored licenses and closes the context, then
        /// PopulateLicensesList rebuilds the list through the factory. The list is cleared first,
        /// so rows that exist only in memory are replaced by the database state. Called from the
        /// constructor and as the IDbDataAware refresh.
        /// </summary>
        public void RefreshData()
        {
            var allLicenseIdsFromDb = new List<int>();

            using (Db.Db dbContext = dbProvider.GetDb())
            {
                allLicenseIdsFromDb = dbContext.Licenses.Select(x => x.Id).ToList();
            }

            PopulateLicensesList(allLicenseIdsFromDb);
        }

        #endregion I D b D a t a A w a r e   I M P L E M E N T A T I O N

        #region I M e s s a g e R e c e i v e r   I M P L E M E N T A T I O N

        /// <summary>
        /// Has no body, so nothing is subscribed; UnregisterMessages, called from Dispose, likewise
        /// does nothing.
        /// </summary>
        public void RegisterMessages()
        {
        }

        public void UnregisterMessages()
        {
        }

        #endregion I M e s s a g e R e c e i v e r   I M P L E M E N T A T I O N

        #region I D I s p o s a b l e   I M P L E M E N T A T I O N

        public void Dispose()
        {
            UnregisterMessages();
        }

        #endregion I D I s p o s a b l e   I M P L E M E N T A T I O N

        #region I D o c u m e n t C o n t e n t   I M P L E M E N T A T I O N

        /// <summary>
        /// Only a dirty list leads to a decision. If PressedDialogButton is OK, the changes are
        /// kept without asking. Otherwise a Yes or No answer sets SaveChanges, and Cancel stops the
        /// close and resets PressedDialogButton to None. Any other answer leaves both SaveChanges
        /// and the close as they are.
        /// </summary>
        public void OnClose(CancelEventArgs e)
        {
            if (IsDirty)
            {
                if (PressedDialogButton == MessageBoxResult.OK)
                {
                    SaveChanges = true;
                }
                else
                {
                    MessageBoxResult result = AskForSaveChanges();

                    switch (result)
                    {
                        case MessageBoxResult.Yes:
                            SaveChanges = true;
                            break;

                        case MessageBoxResult.No:
                            SaveChanges = false;
                            break;

                        case MessageBoxResult.Cancel:
                            {
                                e.Cancel = true;
                                PressedDialogButton = MessageBoxResult.None;
                                break;
                            }
                    }
                }
            }
        }

        public void OnDestroy()
        {
        }

        public IDocumentOwner DocumentOwner { get; set; }
        public object Title { get; }

        #endregion I D o c u m e n t C o n t e n t   I M P L E M E N T A T I O N
    }
}
