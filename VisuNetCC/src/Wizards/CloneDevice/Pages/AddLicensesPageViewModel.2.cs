/*
 * Builds the license assignment page of the clone wizard. On load it creates one LicenseItem per
 * target device and needed license type, prefilling keys already assigned to that device in the
 * database. For each stored type it collects the keys that are free or held by one of the targets.
 * It then auto-assigns free keys to items that still fail validation, and recomputes the free
 * lists as the full lists minus the keys in use. Editing a key re-validates that item and
 * refreshes the free lists. Moving on is allowed only when every item validates, and
 * OnInternalNext writes the chosen keys back into each target device's offline data.
 */
using DevExpress.Mvvm;
using DevExpress.Mvvm.Native;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using VisuNetCC.Db;
using VisuNetCC.Db.Interfaces;
using VisuNetCC.Db.Models;
using VisuNetCC.Infrastructure;
using VisuNetCC.Infrastructure.Helper;
using VisuNetCC.Wizards.CloneDevice.Model;
using VisuNetCC.Wizards.General.Model;
using VisuNetCC4.Shared.Services;
using VisuNetServiceContracts;

namespace VisuNetCC.Wizards.CloneDevice.Pages
{
    public class AddLicensesPageViewModel : PageViewModelBase, ISupportWizardNextCommand, ISupportWizardBackCommand
    {
        // license types as stored in the database
        private const LicenseInfoEnum StoredCCLicenseType = (LicenseInfoEnum)3328;
        private const LicenseInfoEnum StoredDRDCLicenseType = (LicenseInfoEnum)6400;
        private const LicenseInfoEnum StoredProLicenseType = (LicenseInfoEnum)2816;

        /// <summary>
        /// Null until OnLoaded fetches it from the parent wizard; CanGoForward and CanGoBack both
        /// stay false while it is null.
        /// </summary>
        protected CloneDeviceModel model;
        private readonly IDbProvider dbProvider;

        /// <summary>
        /// One entry per target device and required license type, e.g. 3 targets needing CC and
        /// Professional give 6 entries.
        /// </summary>
        public ObservableCollection<LicenseItem> AllLicenses { get; } = new();

        /// <summary>
        /// Each Free list holds keys of one stored type that no entry in AllLicenses uses. The
        /// matching All list holds the keys of that type that are unassigned or assigned to one of
        /// the target devices, and it is the base the Free list is rebuilt from.
        /// </summary>
        public ObservableCollection<string> FreeCCLicenses { get; } = new();
        public ObservableCollection<string> AllCCLicenses { get; } = new();
        public ObservableCollection<string> FreeDRDCLicenses { get; } = new();
        public ObservableCollection<string> AllDRDCLicenses { get; } = new();
        public ObservableCollection<string> FreeProLicenses { get; } = new();
        public ObservableCollection<string> AllProLicenses { get; } = new();

        public AddLicensesPageViewModel()
        {
            dbProvider = IoC.Instance.Get<IDbProvider>();
            ShowBackButton = true;
            ShowNextButton = true;
            ShowCancelButton = true;
        }

        /// <summary>
        /// Runs when the wizard advances from this page and copies the chosen keys into the target
        /// devices' offline data.
        /// </summary>
        public override void OnInternalNext(object sender, EventArgs eventArgs)
        {
            SetNewLicenses();
        }

        /// <summary>
        /// Order matters. AllLicenses needs the model, auto-assignment takes keys from the Free
        /// lists built just before it, and the final refresh rebuilds those lists from the All
        /// lists so that every key now in use is removed.
        /// </summary>
        public override void OnLoaded()
        {
            model = ((CloneDeviceWizardViewModel)Parent).CloneDeviceModel;

            BuildAllLicensesList();
            BuildFreeAndAssignedLicensesList();
            // try to auto assign if possible because comming from RMS to VNCC we know the licensekeys, but in there is not the proper license in the list.
            AutoAssignFreeLicenses();
            RefreshFreeLists();
        }

        /// <summary>
        /// Reacts only to LicenseKey changes of exact LicenseItem instances, matching the property
        /// name case-insensitively. The item is validated against the whole collection, and then
        /// the free lists are rebuilt so the old key rejoins them and the new one leaves.
        /// </summary>
        protected void LicenseList_OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (sender.GetType() == typeof(LicenseItem) &&
                string.Equals(e.PropertyName, nameof(LicenseItem.LicenseKey), StringComparison.OrdinalIgnoreCase))
            {
                ((LicenseItem)sender).ValidateLicenseItem(AllLicenses);

                RefreshFreeLists();
            }
        }

        /// <summary>
        /// Entries are created in device order and, within a device, in the enumeration order of
        /// the needed set. For each entry the keys assigned to that device in the database are
        /// loaded, and the first one whose decoded type contains the needed value is prefilled;
        /// with no match the key stays unset.
        /// </summary>
        private void BuildAllLicensesList()
        {
            AllLicenses.Clear();

            var neededLicenses = GetNeededLicenses();

            foreach (var currentDevice in model.SelectedDevicesForCloningNewConfig)
            {
                foreach (var needed in neededLicenses)
                {
                    var licenseTmp = new LicenseItem()
                    {
                        DeviceName = currentDevice.CloneCopyDevice.HostName,
                        SerialNumber = currentDevice.CloneCopyDevice.OfflineData.OfflineData.SerialNumber,
                        ShellVersion = currentDevice.CloneCopyDevice.OfflineData.OfflineData.ShellVersion,
                        RequiredLicense = needed
                    };

                    List<string> licensKeys;
                    
                    using (var db = dbProvider.GetDb())
                    {
                        licensKeys = db.Licenses.Include(x => x.AssignedDevice)
                            .Where(x => x.AssignedDevice.Id == currentDevice.DeviceId)
                            .Select(x => x.Key).ToList();
                    }

                    foreach (var key in licensKeys)
                    {
                        LicenseInfoEnum type = GetLicenseTypeFormKey(key, currentDevice.CloneCopyDevice.OfflineData.OfflineData.ShellVersion);
                        // HasFlag is true when every bit of needed is set in type, so a key whose
                        // type combines several modules can satisfy any one of them.
                        if (type.HasFlag(needed))
                        {
                            Log.Debug(this, $"Found compatible License for {needed} => {type}");
                            licenseTmp.LicenseKey = key;
                            break;
                        }
                    }

                    // The handler is attached after the prefill, so setting the prefilled key does
                    // not reach LicenseList_OnPropertyChanged. Validation runs before the item is
                    // added, so AllLicenses does not yet contain the item itself.
                    licenseTmp.PropertyChanged += new PropertyChangedEventHandler(LicenseList_OnPropertyChanged);
                    licenseTmp.ValidateLicenseItem(AllLicenses);
                    AllLicenses.Add(licenseTmp);
                }
            }
        }

        /// <summary>
        /// Throws if shellVersion is not a string System.Version can parse; "4.2.1", for example,
        /// parses.
        /// </summary>
        private LicenseInfoEnum GetLicenseTypeFormKey(string key, string shellVersion)
        {            
            return LicenseInformationService.GetLicenseInformation(key, new Version(shellVersion));
        }

        /// <summary>
        /// CC is always required. Asset Management and Professional are added when a selected
        /// profile's type matches, case-insensitively, a profile type the golden master offers and
        /// that type's RequiredLicense has the flag. The set drops duplicates, so two profiles that
        /// both need Professional still produce one Professional entry per device.
        /// </summary>
        private HashSet<LicenseInfoEnum> GetNeededLicenses()
        {
            var neededLicenses = new HashSet<LicenseInfoEnum>();

            // always need a CC license
            neededLicenses.Add(LicenseInfoEnum.CC_Modul);

            // get needed licenses from profiles
            foreach (var profile in model.SelectedProfiles)
            {
                // check if this device supports the selected profile type
                foreach (var profileTypeInfo in model.GoldenMaster.CloneCopyDevice.OfflineData.OfflineData.AvailableProfileTypes2)
                {
                    if (string.Equals(profile.ReferencedProfile.Type, profileTypeInfo.Type, StringComparison.OrdinalIgnoreCase))
                    {
                        if (((LicenseInfoEnum)profileTypeInfo.RequiredLicense).HasFlag(LicenseInfoEnum.Asset_Management_Modul))
                            neededLicenses.Add(LicenseInfoEnum.Asset_Management_Modul);

                        if (((LicenseInfoEnum)profileTypeInfo.RequiredLicense).HasFlag(LicenseInfoEnum.Professinal_Modul))
                            neededLicenses.Add(LicenseInfoEnum.Professinal_Modul);
                    }
                }
            }

            return neededLicenses;
        }

        /// <summary>
        /// Each target's LicenseKeys is replaced with the keys of all entries whose serial number
        /// matches case-insensitively, in AllLicenses order.
        /// </summary>
        private void SetNewLicenses()
        {
            foreach (var currentDevice in model.SelectedDevicesForCloningNewConfig)
            {
                //unset all license keys
                currentDevice.CloneCopyDevice.OfflineData.OfflineData.LicenseKeys = null;
                var newLicenseList = new List<LicenseItem>();

                // get the license entry for this device and save the keys in the device model
                AllLicenses.Where(x => string.Equals(currentDevice.CloneCopyDevice.OfflineData.OfflineData.SerialNumber, x.SerialNumber, StringComparison.OrdinalIgnoreCase))
                            .ForEach(x => { newLicenseList.Add(x); });

                currentDevice.CloneCopyDevice.OfflineData.OfflineData.LicenseKeys = newLicenseList.Select(x => x.LicenseKey).ToArray();
            }
        }

        /// <summary>
        /// Loads every license row once, then filters in memory. A row qualifies only if its
        /// RMShellVersion starts with the first character of the golden master's shell version,
        /// which therefore must be non-empty; for example, "4.2" keeps rows starting with "4". Free
        /// lists take unassigned rows of the stored type, and All lists also take rows assigned to
        /// any selected target device.
        /// </summary>
        protected void BuildFreeAndAssignedLicensesList()
        {
            List<LicenseModel> licenses = null;
            List<int> selectedDeviceIds = model.SelectedDevicesForCloningNewConfig.Select(x => x.DeviceId).ToList();

            using (var db = dbProvider.GetDb())
            {
                licenses = db.Licenses.Include(x => x.AssignedDevice).ToList();
            }

            var FreeCCLicensesTmp = licenses.Where(x => x.RMShellVersion.StartsWith(model.GoldenMaster.ShellVersion[0].ToString()) && x.Type == StoredCCLicenseType && x.AssignedDevice == null).Select(x => x.Key).ToList();
            var AllCCLicensesTmp = licenses.Where(x => x.RMShellVersion.StartsWith(model.GoldenMaster.ShellVersion[0].ToString()) && x.Type == StoredCCLicenseType && ((x.AssignedDevice != null && selectedDeviceIds.Contains(x.AssignedDevice.Id)) || x.AssignedDevice == null)).Select(x => x.Key).ToList();
            var FreeDRDCLicensesTmp = licenses.Where(x => x.RMShellVersion.StartsWith(model.GoldenMaster.ShellVersion[0].ToString()) && x.Type == StoredDRDCLicenseType && x.AssignedDevice == null).Select(x => x.Key).ToList();
            var AllDRDCLicensesTmp = licenses.Where(x => x.RMShellVersion.StartsWith(model.GoldenMaster.ShellVersion[0].ToString()) && x.Type == StoredDRDCLicenseType && ((x.AssignedDevice != null && selectedDeviceIds.Contains(x.AssignedDevice.Id)) || x.AssignedDevice == null)).Select(x => x.Key).ToList();
            var FreeProLicensesTmp = licenses.Where(x => x.RMShellVersion.StartsWith(model.GoldenMaster.ShellVersion[0].ToString()) && x.Type == StoredProLicenseType && x.AssignedDevice == null).Select(x => x.Key).ToList();
            var AllProLicensesTmp = licenses.Where(x => x.RMShellVersion.StartsWith(model.GoldenMaster.ShellVersion[0].ToString()) && x.Type == StoredProLicenseType && ((x.AssignedDevice != null && selectedDeviceIds.Contains(x.AssignedDevice.Id)) || x.AssignedDevice == null)).Select(x => x.Key).ToList();

            // The results are copied into the existing collections because the get-only properties
            // must keep the same instances.
            FreeCCLicenses.Clear();
            foreach (var item in FreeCCLicensesTmp)
                FreeCCLicenses.Add(item);
            AllCCLicenses.Clear();
            foreach (var item in AllCCLicensesTmp)
                AllCCLicenses.Add(item);

            FreeDRDCLicenses.Clear();
            foreach (var item in FreeDRDCLicensesTmp)
                FreeDRDCLicenses.Add(item);
            AllDRDCLicenses.Clear();
            foreach (var item in AllDRDCLicensesTmp)
                AllDRDCLicenses.Add(item);

            FreeProLicenses.Clear();
            foreach (var item in FreeProLicensesTmp)
                FreeProLicenses.Add(item);
            AllProLicenses.Clear();
            foreach (var item in AllProLicensesTmp)
                AllProLicenses.Add(item);
        }

        /// <summary>
        /// Only entries that currently fail validation are filled. Each takes the first free key of
        /// its module type, and that key is removed at once so the next entry gets a different one.
        /// Entries stay unfilled when the matching Free list runs out.
        /// </summary>
        private void AutoAssignFreeLicenses()
        {
            // auto select possible free licenses
            foreach (var license in AllLicenses)
            {
                if (license.ValidationError == LicenseError.NoError)
                    continue;

                if (license.RequiredLicense == LicenseInfoEnum.CC_Modul && FreeCCLicenses.Count > 0)
                {
                    // If this assignment raises PropertyChanged, the handler rebuilds
                    // FreeCCLicenses without the key and the Remove finds nothing. Either way the
                    // key is not offered again.
                    license.LicenseKey = FreeCCLicenses.First();
                    FreeCCLicenses.Remove(license.LicenseKey);
                    continue;
                }

                if (license.RequiredLicense == LicenseInfoEnum.Asset_Management_Modul && FreeDRDCLicenses.Count > 0)
                {
                    license.LicenseKey = FreeDRDCLicenses.First();
                    FreeDRDCLicenses.Remove(license.LicenseKey);
                    continue;
                }

                if (license.RequiredLicense == LicenseInfoEnum.Professinal_Modul && FreeProLicenses.Count > 0)
                {
                    license.LicenseKey = FreeProLicenses.First();
                    FreeProLicenses.Remove(license.LicenseKey);
                    continue;
                }
            }
        }

        /// <summary>
        /// Each Free list is rebuilt as its All list minus every key an entry currently holds, so a
        /// key cleared from an entry becomes free again.
        /// </summary>
        protected void RefreshFreeLists()
        {
            RefreshCCFreeList();
            RefreshDRDCFreeList();
            RefreshProFreeList();
        }

        protected void RefreshCCFreeList()
        {
            FreeCCLicenses.Clear();
            foreach (var item in AllCCLicenses)
                FreeCCLicenses.Add(item);

            foreach (LicenseItem license in AllLicenses)
            {
                // Entry keys are normalized before the lookup, so a key typed in another form
                // still matches a stored key equal to its normalized form.
                var key = LicenseHelper.NormalizeLicenseKey(license.LicenseKey);
                if (FreeCCLicenses.Contains(key))
                    FreeCCLicenses.Remove(key);
            }
        }

        protected void RefreshDRDCFreeList()
        {
            FreeDRDCLicenses.Clear();
            foreach (var item in AllDRDCLicenses)
                FreeDRDCLicenses.Add(item);


            foreach (LicenseItem license in AllLicenses)
            {
                var key = LicenseHelper.NormalizeLicenseKey(license.LicenseKey);
                if (FreeDRDCLicenses.Contains(key))
                    FreeDRDCLicenses.Remove(key);
            }
        }

        protected void RefreshProFreeList()
        {
            FreeProLicenses.Clear();
            foreach (var item in AllProLicenses)
                FreeProLicenses.Add(item);


            foreach (LicenseItem license in AllLicenses)
            {
                var key = LicenseHelper.NormalizeLicenseKey(license.LicenseKey);
                if (FreeProLicenses.Contains(key))
                    FreeProLicenses.Remove(key);
            }
        }

        #region Wizard commands

        /// <summary>
        /// True only once the model is loaded and no entry has a validation error; with no entries
        /// at all it is true as soon as the model is set.
        /// </summary>
        public bool CanGoForward
        {
            get
            {
                // All licenses should be valid
                return !AllLicenses.Any(x => x.ValidationError != LicenseError.NoError)
                    && model != null;
            }
        }
        public void OnGoForward(System.ComponentModel.CancelEventArgs e)
        {
        }

        /// <summary>
        /// Blocked only before OnLoaded has set the model.
        /// </summary>
        public bool CanGoBack
        {
            get
            {
                return model != null;
            }
        }
        public void OnGoBack(System.ComponentModel.CancelEventArgs e)
        {
        }
        #endregion Wizard commands
    }
}
