/*
 * Lets the user choose license keys for devices that move from shell 4 to 5 or from 5 to 6, and
 * writes the valid keys into each device's offline data. On load it builds one LicenseItem for
 * each needed license type of each such device, prefilled with a matching key the device already
 * holds. It then reads the stored licenses into per-type "All" and "Free" lists, fills invalid
 * items from the free lists, and recomputes each free list as its "All" list minus the keys in
 * use. Editing a key revalidates that item and refreshes the free lists. On Next, only keys
 * without validation errors are copied to the devices.
 */
namespace VisuNetCC.Wizards.Convert.Pages
{
    using System;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Linq;
    using Microsoft.EntityFrameworkCore;
    using VisuNetCC.Db;
    using VisuNetCC.Db.Interfaces;
    using VisuNetCC.Db.Models;
    using VisuNetCC.Infrastructure;
    using VisuNetCC.Infrastructure.Helper;
    using VisuNetCC.Models;
    using VisuNetCC.Models.ServiceVersioning;
    using VisuNetCC.Wizards.General.Model;
    using VisuNetCC4.Shared.Services;
    using VisuNetServiceContracts;

    public class ConvertAddLicensePageViewModel : PageViewModelBase
    {
        private readonly IDbProvider dbProvider;

        public ConvertAddLicensePageViewModel()
        {
            this.dbProvider = IoC.Instance.Get<IDbProvider>();
            this.ShowBackButton = true;
            this.ShowNextButton = true;
            this.ShowCancelButton = true;
        }

        /// <summary>
        /// Holds one row per device and needed license type; it is the working set that validation,
        /// auto-assignment, the free lists and SetNewLicenses all read.
        /// </summary>
        public ObservableCollection<LicenseItem> AllLicenses { get; } = new();

        /// <summary>
        /// After RefreshFreeLists, each Free list is its All list minus keys entered in
        /// AllLicenses; an All list holds keys of the target major shell version that are
        /// unassigned or assigned to one of the selected devices.
        /// </summary>
        public ObservableCollection<string> FreeCCLicenses { get; } = new();

        public ObservableCollection<string> AllCCLicenses { get; } = new();

        public ObservableCollection<string> FreeDRDCLicenses { get; } = new();

        public ObservableCollection<string> AllDRDCLicenses { get; } = new();

        public ObservableCollection<string> FreeProLicenses { get; } = new();

        public ObservableCollection<string> AllProLicenses { get; } = new();

        /// <summary>
        /// Leaving the page by Next is the only point where the chosen keys are written into the
        /// devices' offline data.
        /// </summary>
        public override void OnInternalNext(object sender, EventArgs eventArgs)
        {
            this.SetNewLicenses();
        }

        /// <summary>
        /// The order is required: items must exist before auto-assignment walks them, the free
        /// lists must be loaded before keys are taken from them, and the final refresh removes
        /// every key already in use, both the prefilled and the auto-assigned ones.
        /// </summary>
        public override void OnLoaded()
        {
            this.BuildAllLicensesList();
            this.BuildFreeAndAssignedLicensesList();
            this.AutoAssignFreeLicenses();
            this.RefreshFreeLists();
        }

        protected void LicenseList_OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only a change to LicenseKey on a LicenseItem triggers work. The item is validated
            // against the whole list, and the free lists are rebuilt so that a key just typed or
            // released is moved out of them or back in.
            if (sender.GetType() == typeof(LicenseItem) && string.Equals(e.PropertyName, nameof(LicenseItem.LicenseKey), StringComparison.OrdinalIgnoreCase))
            {
                ((LicenseItem)sender).ValidateLicenseItem(this.AllLicenses);
                this.RefreshFreeLists();
            }
        }

        private void BuildAllLicensesList()
        {
            foreach (var dev in this.Parent.WorkingCopyDevices)
            {
                if (this.CheckIfDeviceNeedNewLicenses(dev))
                {
                    foreach (var licType in this.GetNeededLicenses(device: dev))
                    {
                        LicenseItem contextItem = null;
                        // A device without online license keys skips the lookup and gets an item
                        // with an empty key below.
                        if (dev?.OnlineData?.OnlineData?.LicenseKeys != null)
                        {
                            foreach (var licKey in dev.OnlineData.OnlineData.LicenseKeys)
                            {
                                // Each key the device holds is classified by its shell version and
                                // collapsed to a base type. The loop does not break, so if several
                                // held keys match the needed type, the last one wins.
                                if (this.ReplaceDemoLicenses(this.GetLicenseTypeFormKey(licKey, dev.OnlineData.OnlineData.ShellVersion)) == licType)
                                {
                                    contextItem = new()
                                    {
                                        DeviceName = dev.Name,
                                        LicenseKey = licKey,
                                        RequiredLicense = licType,
                                        SerialNumber = dev.OnlineData.OnlineData.SerialNumber,
                                        ShellVersion = dev.OnlineData.OnlineData.ShellVersion,
                                    };
                                }
                            }
                        }

                        if (contextItem == null)
                        {
                            contextItem = new()
                            {
                                DeviceName = dev.Name,
                                LicenseKey = string.Empty,
                                RequiredLicense = licType,
                                SerialNumber = dev.OnlineData.OnlineData.SerialNumber,
                                ShellVersion = dev.OnlineData.OnlineData.ShellVersion,
                            };
                        }

                        // The handler is attached before the first validation, so later key edits,
                        // including those made by AutoAssignFreeLicenses, go through the same
                        // validate-and-refresh path.
                        contextItem.PropertyChanged += this.LicenseList_OnPropertyChanged;
                        contextItem.ValidateLicenseItem(allLicenses: this.AllLicenses);
                        this.AllLicenses.Add(contextItem);
                    }
                }
            }
        }

        private void SetNewLicenses()
        {
            // Devices that need no new licenses are skipped, so their offline license keys stay as
            // they were.
            foreach (var dev in this.Parent.WorkingCopyDevices)
            {
                if (this.CheckIfDeviceNeedNewLicenses(dev))
                {
                    System.Collections.Generic.List<string> licList = new();
                    foreach (var item in this.AllLicenses)
                    {
                        // Items are matched to the device by serial number, case-insensitively,
                        // not by device name.
                        if (string.Equals(dev.OnlineData.OnlineData.SerialNumber, item.SerialNumber, StringComparison.OrdinalIgnoreCase))
                        {
                            if (item.ValidationError == LicenseError.NoError)
                            {
                                licList.Add(item.LicenseKey);
                            }
                        }
                    }

                    // The device's offline key array is replaced, not merged; if none of its items
                    // is valid, it gets an empty array.
                    dev.OfflineData.OfflineData.LicenseKeys = licList.ToArray();
                }
            }
        }

        private bool CheckIfDeviceNeedNewLicenses(DeviceModel device)
        {
            var versionConverter = IoC.Instance.Get<ServiceVersionConverter>();
            // This is the same shell 4-to-5 or 5-to-6 test that makes the wizard show this page.
            return versionConverter.CheckIsShell4ToShell5(device) || versionConverter.CheckIsShell5ToShell6(device);
        }

        private LicenseInfoEnum ReplaceDemoLicenses(LicenseInfoEnum licenseInfo)
        {
            // The checks go in order CC, DRDC, Professional, so a value that carries both DRDC and
            // Professional flags becomes DRDC. A value with none of the three flags is returned
            // unchanged and matches no needed type.
            if (licenseInfo.HasFlag(LicenseInfoEnum.CC))
            {
                licenseInfo = LicenseInfoEnum.CC;
            }
            else if (licenseInfo.HasFlag(LicenseInfoEnum.DRDC))
            {
                licenseInfo = LicenseInfoEnum.DRDC;
            }
            else if (licenseInfo.HasFlag(LicenseInfoEnum.Professional))
            {
                licenseInfo = LicenseInfoEnum.Professional;
            }

            return licenseInfo;
        }

        /// <summary>
        /// new Version throws if shellVersion is null or not a parsable version string.
        /// </summary>
        private LicenseInfoEnum GetLicenseTypeFormKey(string key, string shellVersion)
            => LicenseInformationService.GetLicenseInformation(key, new Version(shellVersion));

        private System.Collections.Generic.HashSet<LicenseInfoEnum> GetNeededLicenses(DeviceModel device)
        {
            // CC is always needed. Because a set is used, each type appears once, however many
            // profiles ask for it; for example, two profiles that both require DRDC give {CC,
            // DRDC}.
            System.Collections.Generic.HashSet<LicenseInfoEnum> neededLicenses = new();
            neededLicenses.Add(LicenseInfoEnum.CC);

            foreach (var activeProfileInfo in device.OfflineData.OfflineData.ProfilesInfo)
            {
                foreach (var profileType in device.OfflineData.OfflineData.AvailableProfileTypes2)
                {
                    // Only active profiles whose type matches an available profile type,
                    // case-insensitively, add requirements; an active profile with no matching
                    // type adds nothing.
                    if (string.Equals(activeProfileInfo.Type, profileType.Type, StringComparison.OrdinalIgnoreCase))
                    {
                        // RequiredLicense is converted through int to LicenseInfoEnum so that its
                        // flags can be tested.
                        if (((LicenseInfoEnum)(int)profileType.RequiredLicense).HasFlag(LicenseInfoEnum.DRDC))
                        {
                            neededLicenses.Add(LicenseInfoEnum.DRDC);
                        }

                        if (((LicenseInfoEnum)(int)profileType.RequiredLicense).HasFlag(LicenseInfoEnum.Professional))
                        {
                            neededLicenses.Add(LicenseInfoEnum.Professional);
                        }
                    }
                }
            }

            return neededLicenses;
        }

        protected void BuildFreeAndAssignedLicensesList()
        {
            System.Collections.Generic.List<LicenseModel> licensesList = null;
            System.Collections.Generic.List<int> selectedDeviceIds = this.Parent.WorkingCopyDevices.Select(x => x.Id).ToList();

            // All licenses, with their assigned devices, are loaded before the database is
            // disposed, so the filters below run in memory.
            using(Db db = this.dbProvider.GetDb())
            {
                licensesList = db.Licenses.Include(x => x.AssignedDevice).ToList();
            }

            // The version filter uses only the first character of the first device's online shell
            // version. For example, "5.2.1" keeps licenses whose RMShellVersion starts with "5".
            var targetShellVersion = this.Parent.WorkingCopyDevices.First().OnlineData?.OnlineData?.ShellVersion;

            /*
             * get licences of the same shell version that are free or assigned to the selected devices
             */

            var freeCCLicense = licensesList.Where(x => x.RMShellVersion.StartsWith(targetShellVersion[0].ToString()) && x.Type == LicenseType.CC && x.AssignedDevice == null).Select(x => x.Key).ToList();
            // A key that is already assigned to a selected device stays available, so a device can
            // keep or swap the keys it has now.
            var availableCCLicense = licensesList.Where(x => x.RMShellVersion.StartsWith(targetShellVersion[0].ToString()) && x.Type == LicenseType.CC && ((x.AssignedDevice != null && selectedDeviceIds.Contains(x.AssignedDevice.Id)) || x.AssignedDevice == null)).Select(x => x.Key).ToList();

            var freeDRDCLicense = licensesList.Where(x => x.RMShellVersion.StartsWith(targetShellVersion[0].ToString()) && x.Type == LicenseType.DRDC && x.AssignedDevice == null).Select(x => x.Key).ToList();
            var availableDRDCLicense = licensesList.Where(x => x.RMShellVersion.StartsWith(targetShellVersion[0].ToString()) && x.Type == LicenseType.DRDC && ((x.AssignedDevice != null && selectedDeviceIds.Contains(x.AssignedDevice.Id)) || x.AssignedDevice == null)).Select(x => x.Key).ToList();

            var freeProLicenses = licensesList.Where(x => x.RMShellVersion.StartsWith(targetShellVersion[0].ToString()) && x.Type == LicenseType.Pro && x.AssignedDevice == null).Select(x => x.Key).ToList();
            var availableProLicenses = licensesList.Where(x => x.RMShellVersion.StartsWith(targetShellVersion[0].ToString()) && x.Type == LicenseType.Pro && ((x.AssignedDevice != null && selectedDeviceIds.Contains(x.AssignedDevice.Id)) || x.AssignedDevice == null)).Select(x => x.Key).ToList();

            // These collections are get-only, so they are cleared and refilled in place rather
            // than replaced.
            this.FreeCCLicenses.Clear();
            foreach (var item in freeCCLicense)
            {
                this.FreeCCLicenses.Add(item);
            }

            this.AllCCLicenses.Clear();
            foreach (var item in availableCCLicense)
            {
                this.AllCCLicenses.Add(item);
            }

            this.FreeDRDCLicenses.Clear();
            foreach (var item in freeDRDCLicense)
            {
                this.FreeDRDCLicenses.Add(item);
            }

            this.AllDRDCLicenses.Clear();
            foreach (var item in availableDRDCLicense)
            {
                this.AllDRDCLicenses.Add(item);
            }

            this.FreeProLicenses.Clear();
            foreach (var item in freeProLicenses)
            {
                this.FreeProLicenses.Add(item);
            }

            this.AllProLicenses.Clear();
            foreach (var item in availableProLicenses)
            {
                this.AllProLicenses.Add(item);
            }
        }

        /// <summary>
        /// Only items that failed validation, such as those with an empty key, get a key: the first
        /// free key of their required type. That key is removed from the free list at once so the
        /// next item gets a different one. For example, two devices missing CC with free keys [K1,
        /// K2] get K1 and K2. When a list runs out, the item keeps its error.
        /// </summary>
        private void AutoAssignFreeLicenses()
        {
            foreach (var licensItem in this.AllLicenses)
            {
                if (licensItem.ValidationError != LicenseError.NoError)
                {
                    if (licensItem.RequiredLicense == LicenseInfoEnum.CC
                        && this.FreeCCLicenses.Count > 0)
                    {
                        licensItem.LicenseKey = this.FreeCCLicenses.First();
                        this.FreeCCLicenses.Remove(licensItem.LicenseKey);
                    }
                    else if (licensItem.RequiredLicense == LicenseInfoEnum.DRDC
                        && this.FreeDRDCLicenses.Count > 0)
                    {
                        licensItem.LicenseKey = this.FreeDRDCLicenses.First();
                        this.FreeDRDCLicenses.Remove(licensItem.LicenseKey);
                    }
                    else if (licensItem.RequiredLicense == LicenseInfoEnum.Professional
                        && this.FreeProLicenses.Count > 0)
                    {
                        licensItem.LicenseKey = this.FreeProLicenses.First();
                        this.FreeProLicenses.Remove(licensItem.LicenseKey);
                    }
                }
            }
        }

        /// <summary>
        /// Each free list is rebuilt from its All list instead of being patched, so a key released
        /// by an edit returns to the free list.
        /// </summary>
        protected void RefreshFreeLists()
        {
            this.RefreshCCFreeList();
            this.RefreshDRDCFreeList();
            this.RefreshProFreeList();
        }

        protected void RefreshCCFreeList()
        {
            this.FreeCCLicenses.Clear();
            foreach (var item in this.AllCCLicenses)
            {
                this.FreeCCLicenses.Add(item);
            }

            foreach (var licensItem in this.AllLicenses)
            {
                // Entered keys are normalized before comparison so that they match the stored form
                // of the key. A typed key that is not in the All list changes nothing.
                string key = LicenseHelper.NormalizeLicenseKey(licensItem.LicenseKey);
                if (this.FreeCCLicenses.Contains(key))
                {
                    this.FreeCCLicenses.Remove(key);
                }
            }
        }

        protected void RefreshDRDCFreeList()
        {
            this.FreeDRDCLicenses.Clear();
            foreach (var item in this.AllDRDCLicenses)
            {
                this.FreeDRDCLicenses.Add(item);
            }

            foreach (var licensItem in this.AllLicenses)
            {
                string key = LicenseHelper.NormalizeLicenseKey(licensItem.LicenseKey);
                if (this.FreeDRDCLicenses.Contains(key))
                {
                    this.FreeDRDCLicenses.Remove(key);
                }
            }
        }

        protected void RefreshProFreeList()
        {
            this.FreeProLicenses.Clear();
            foreach (var item in this.AllProLicenses)
            {
                this.FreeProLicenses.Add(item);
            }

            foreach (var licensItem in this.AllLicenses)
            {
                string key = LicenseHelper.NormalizeLicenseKey(licensItem.LicenseKey);
                if (this.FreeProLicenses.Contains(key))
                {
                    this.FreeProLicenses.Remove(key);
                }
            }
        }
    }
}
