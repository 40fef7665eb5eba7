/*
 * Builds one licence row per target device and needed licence type, and keeps per-type lists of
 * free keys in step with the rows. On load it first pre-fills each row with a compatible key the
 * database already assigns to that target. It then loads the free and all key lists for the golden
 * master's major shell version and gives rows that still fail validation the next free key.
 * Editing a row's key revalidates that row and rebuilds the free lists. On next, each target's
 * offline data gets the keys of its rows, matched by serial number, and going forward is blocked
 * while any row fails validation.
 */
using DevExpress.Mvvm;
using DevExpress.Mvvm.Native;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using VisuNetCC.Db.Interfaces;
using VisuNetCC.Infrastructure;
using VisuNetCC.Infrastructure.Helper;
using VisuNetCC.Wizards.CloneDevice.Model;
using VisuNetCC.Wizards.General.Model;

namespace VisuNetCC.Wizards.CloneDevice.Pages
{
  public class AddLicensesPageViewModel : PageViewModelBase, ISupportWizardNextCommand, ISupportWizardBackCommand
  {
    /// <summary>
    /// Taken from the parent wizard in OnLoaded, so it is null until then, which keeps CanGoForward
    /// and CanGoBack false.
    /// </summary>
    protected CloneDeviceModel model;
    /// <summary>
    /// Each query opens its own database context in a using block and disposes it before the
    /// results are used.
    /// </summary>
    readonly IDbProvider dbProvider;

    /// <summary>
    /// Rows in target order, and for each target in the order of the needed-licence set.
    /// </summary>
    public ObservableCollection<LicenseItem> AllLicenses { get; } = new ObservableCollection<LicenseItem>();

    /// <summary>
    /// Free lists hold keys of a type that no row uses. All lists also hold keys already assigned
    /// to a selected target, so such a key becomes free again once no row uses it.
    /// </summary>
    public ObservableCollection<string> FreeCCLicenses { get; } = new ObservableCollection<string>();

    public ObservableCollection<string> AllCCLicenses { get; } = new ObservableCollection<string>();

    public ObservableCollection<string> FreeDRDCLicenses { get; } = new ObservableCollection<string>();

    public ObservableCollection<string> AllDRDCLicenses { get; } = new ObservableCollection<string>();

    public ObservableCollection<string> FreeProLicenses { get; } = new ObservableCollection<string>();

    public ObservableCollection<string> AllProLicenses { get; } = new ObservableCollection<string>();

    public AddLicensesPageViewModel()
    {
      dbProvider = IoC.Instance.Get<IDbProvider>();
      ShowBackButton = true;
      ShowNextButton = true;
      ShowCancelButton = true;
    }

    public override void OnInternalNext(object sender, EventArgs eventArgs)
    {
      SetNewLicenses();
    }

    /// <summary>
    /// Order matters here. Rows need the model, auto-assignment needs the free lists, and the final
    /// refresh recomputes the free lists from the All lists so that keys pre-filled from the
    /// database are removed as well.
    /// </summary>
    public override void OnLoaded()
    {
      model = ((CloneDeviceWizardViewModel)Parent).CloneDeviceModel;

      BuildAllLicensesList();
      BuildFreeAndAssignedLicensesList();
      AutoAssignFreeLicenses();

      RefreshFreeLists();
    }

    /// <summary>
    /// Reacts only to LicenseKey changes, compared without case. Only the changed row is
    /// revalidated against all rows, and then every free list is rebuilt so a key picked in one row
    /// leaves the other rows' lists.
    /// </summary>
    protected void LicenseList_OnPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      if(sender.GetType() == typeof(LicenseItem) && string.Equals(e.PropertyName, nameof(LicenseItem.LicenseKey), StringComparison.OrdinalIgnoreCase))
      {
        ((LicenseItem)sender).ValidateLicenseItem(AllLicenses);
        RefreshFreeLists();
      }
    }

    private void BuildAllLicensesList()
    {
      AllLicenses.Clear();

      // Computed once and applied to every target. For example, 3 targets and {CC, Professional}
      // give 6 rows.
      var NeededLicenses = GetNeededLicenses();

      // Each target gets one row per needed type, all built before any free key is handed out.
      foreach (var currentDevice in model.SelectedDevicesForCloningNewConfig)
      {
        foreach (var license in NeededLicenses)
        {
          var newLicense = new LicenseItem()
          {
            DeviceName = currentDevice.CloneCopyDevice.HostName,
            SerialNumber = currentDevice.CloneCopyDevice.OfflineData.OfflineData.SerialNumber,
            ShellVersion = currentDevice.CloneCopyDevice.OfflineData.OfflineData.ShellVersion,
            RequiredLicense = license
          };

          List<string> DevicelicenseKeys;
          using (var db = dbProvider.GetDb())
          {
            // Keys the database assigns to this target; the same query runs again for every needed
            // type.
            DevicelicenseKeys = db.Licenses.Include(x => x.AssignedDevice).Where(x => x.AssignedDevice.Id == currentDevice.DeviceId).Select(x => x.Key).ToList();
          }
          foreach (var LicenseKey in DevicelicenseKeys)
          {
            // Check if license key is compatible with new device and set LicenseKey Input
            var LicenseType = GetLicenseTypeFormKey(LicenseKey, currentDevice.CloneCopyDevice.OfflineData.OfflineData.ShellVersion);
            // The first key whose decoded flags include the needed type fills the row. A key
            // decoded as CC plus Professional can therefore fill either a CC row or a Professional
            // row of the same device.
            if (LicenseType.HasFlag(license))
            {
              Log.Debug(this, $"Found compatible License for {license} => {LicenseType}");
              newLicense.LicenseKey = LicenseKey;
              break;
            }
          }

          // Add Propertychanged event
          newLicense.PropertyChanged += LicenseList_OnPropertyChanged;
          // Run validation for license list
          newLicense.ValidateLicenseItem(AllLicenses);
          // Add New License item to list
          AllLicenses.Add(newLicense);
        }
      }
    }

    /// <summary>
    /// The key's type is decoded against the clone's shell version. new Version throws if that
    /// string cannot be parsed as a version.
    /// </summary>
    private VisuNetServiceContracts.LicenseInfoEnum GetLicenseTypeFormKey(string key, string shellVersion)
    {
      return VisuNetCC4.Shared.Services.LicenseInformationService.GetLicenseInformation(key, new Version(shellVersion));
    }

    /// <summary>
    /// CC is always needed. DRDC and Professional are added when a selected
    /// profile's type matches, case-insensitively, a master profile type whose required licence has
    /// that flag. The HashSet keeps each type once.
    /// </summary>
    private HashSet<VisuNetServiceContracts.LicenseInfoEnum> GetNeededLicenses()
    {
      HashSet<VisuNetServiceContracts.LicenseInfoEnum> neededLicense = new HashSet<VisuNetServiceContracts.LicenseInfoEnum>();
      neededLicense.Add(VisuNetServiceContracts.LicenseInfoEnum.CC);

      foreach (var profile in model.SelectedProfiles)
      {
        foreach (var profileType in model.GoldenMaster.CloneCopyDevice.OfflineData.OfflineData.AvailableProfileTypes2)
        {
          if (string.Equals(profile.ReferencedProfile.Type, profileType.Type, StringComparison.OrdinalIgnoreCase))
          {
            // For example, a selected profile of type "rdp" that matches a master type "RDP" whose
            // required licence has the DRDC flag yields {CC, DRDC}.
            if (((VisuNetServiceContracts.LicenseInfoEnum)profileType.RequiredLicense).HasFlag(VisuNetServiceContracts.LicenseInfoEnum.DRDC))
            {
              neededLicense.Add(VisuNetServiceContracts.LicenseInfoEnum.DRDC);
            }
            if (((VisuNetServiceContracts.LicenseInfoEnum)profileType.RequiredLicense).HasFlag(VisuNetServiceContracts.LicenseInfoEnum.Professional))
            {
              neededLicense.Add(VisuNetServiceContracts.LicenseInfoEnum.Professional);
            }
          }
        }
      }

      return neededLicense;
    }

    /// <summary>
    /// Rows are matched to a target by serial number, ignoring case, not by device id. Keys are
    /// stored in row order, and a row without a key stores its empty value as it is.
    /// </summary>
    private void SetNewLicenses()
    {
      foreach (var currentDevice in model.SelectedDevicesForCloningNewConfig)
      {
        currentDevice.CloneCopyDevice.OfflineData.OfflineData.LicenseKeys = null;
        var newLicenseList = new List<LicenseItem>();
        AllLicenses.Where(x => string.Equals(currentDevice.CloneCopyDevice.OfflineData.OfflineData.SerialNumber, x.SerialNumber, StringComparison.OrdinalIgnoreCase)).ForEach(x => newLicenseList.Add(x));
        currentDevice.CloneCopyDevice.OfflineData.OfflineData.LicenseKeys = newLicenseList.Select(x => x.LicenseKey).ToArray();
      }
    }

    /// <summary>
    /// Loads every licence with its assigned device, then filters in memory. A golden master shell
    /// version of "4.2.1" gives '4', so only licences whose RMShellVersion starts with "4" are
    /// kept.
    /// </summary>
    protected void BuildFreeAndAssignedLicensesList()
    {
      List<Db.Models.LicenseModel> licenses = null;
      var selectedDeviceIds = model.SelectedDevicesForCloningNewConfig.Select(x => x.DeviceId).ToList();
      using (var db = dbProvider.GetDb())
      {
        licenses = db.Licenses.Include(x => x.AssignedDevice).ToList();
      }
      var freeCCLicenses = licenses.Where(x => x.RMShellVersion.StartsWith(model.GoldenMaster.ShellVersion[0].ToString()) && x.Type == Db.Models.LicenseType.CC && x.AssignedDevice == null).Select(x => x.Key).ToList();
      // && binds tighter than ||, so this keeps a licence that is either assigned to a selected
      // target or not assigned at all.
      var allCCLicenses = licenses.Where(x => x.RMShellVersion.StartsWith(model.GoldenMaster.ShellVersion[0].ToString()) && x.Type == Db.Models.LicenseType.CC && (x.AssignedDevice != null && selectedDeviceIds.Contains(x.AssignedDevice.Id) || x.AssignedDevice == null)).Select(x => x.Key).ToList();
      var freeDRDCLicenses = licenses.Where(x => x.RMShellVersion.StartsWith(model.GoldenMaster.ShellVersion[0].ToString()) && x.Type == Db.Models.LicenseType.DRDC && x.AssignedDevice == null).Select(x => x.Key).ToList();
      var allDRDCLicenses = licenses.Where(x => x.RMShellVersion.StartsWith(model.GoldenMaster.ShellVersion[0].ToString()) && x.Type == Db.Models.LicenseType.DRDC && (x.AssignedDevice != null && selectedDeviceIds.Contains(x.AssignedDevice.Id) || x.AssignedDevice == null)).Select(x => x.Key).ToList();
      var freeProLicenses = licenses.Where(x => x.RMShellVersion.StartsWith(model.GoldenMaster.ShellVersion[0].ToString()) && x.Type == Db.Models.LicenseType.Pro && x.AssignedDevice == null).Select(x => x.Key).ToList();
      var allProLicenses = licenses.Where(x => x.RMShellVersion.StartsWith(model.GoldenMaster.ShellVersion[0].ToString()) && x.Type == Db.Models.LicenseType.Pro && (x.AssignedDevice != null && selectedDeviceIds.Contains(x.AssignedDevice.Id) || x.AssignedDevice == null)).Select(x => x.Key).ToList();

      // The existing collections are cleared and refilled rather than replaced, because the
      // properties are get-only and views stay bound to the same instances.
      FreeCCLicenses.Clear();
      foreach (var item in freeCCLicenses)
        FreeCCLicenses.Add(item);
      AllCCLicenses.Clear();
      foreach (var item in allCCLicenses)
        AllCCLicenses.Add(item);
      FreeDRDCLicenses.Clear();
      foreach (var item in freeDRDCLicenses)
        FreeDRDCLicenses.Add(item);
      AllDRDCLicenses.Clear();
      foreach (var item in allDRDCLicenses)
        AllDRDCLicenses.Add(item);
      FreeProLicenses.Clear();
      foreach (var item in freeProLicenses)
        FreeProLicenses.Add(item);
      AllProLicenses.Clear();
      foreach (var item in allProLicenses)
        AllProLicenses.Add(item);
    }

    /// <summary>
    /// Only rows still failing validation take a key, and each key taken is removed from its free
    /// list so the next row gets the next one. With free CC keys [A, B, C] and two rows lacking CC,
    /// the rows get A and B and [C] is left. A row stays unfilled when its list is empty.
    /// </summary>
    private void AutoAssignFreeLicenses()
    {
      foreach (var license in AllLicenses)
      {
        if (license.ValidationError != LicenseError.NoError)
        {
          if (license.RequiredLicense == VisuNetServiceContracts.LicenseInfoEnum.CC && FreeCCLicenses.Count > 0)
          {
            license.LicenseKey = FreeCCLicenses.First();
            FreeCCLicenses.Remove(license.LicenseKey);
          }
          else if (license.RequiredLicense == VisuNetServiceContracts.LicenseInfoEnum.DRDC && FreeDRDCLicenses.Count > 0)
          {
            license.LicenseKey = FreeDRDCLicenses.First();
            FreeDRDCLicenses.Remove(license.LicenseKey);
          }
          else if (license.RequiredLicense == VisuNetServiceContracts.LicenseInfoEnum.Professional && FreeProLicenses.Count > 0)
          {
            license.LicenseKey = FreeProLicenses.First();
            FreeProLicenses.Remove(license.LicenseKey);
          }
        }
      }
    }

    protected void RefreshFreeLists()
    {
      RefreshCCFreeList();
      RefreshDRDCFreeList();
      RefreshProFreeList();
    }

    /// <summary>
    /// The list is rebuilt as all CC keys minus every row's key, compared in the form
    /// LicenseHelper.NormalizeLicenseKey gives. For example, all [A, B, C] with rows using B gives
    /// free [A, C].
    /// </summary>
    protected void RefreshCCFreeList()
    {
      FreeCCLicenses.Clear();
      foreach (var item in AllCCLicenses)
        FreeCCLicenses.Add(item);
      foreach (var item in AllLicenses)
      {
        var normalizedKey = LicenseHelper.NormalizeLicenseKey(item.LicenseKey);
        if (FreeCCLicenses.Contains(normalizedKey))
          FreeCCLicenses.Remove(normalizedKey);
      }
    }
    /// <summary>
    /// The same rebuild as for CC, applied to the DRDC key lists.
    /// </summary>
    protected void RefreshDRDCFreeList()
    {
      FreeDRDCLicenses.Clear();
      foreach (var item in AllDRDCLicenses)
        FreeDRDCLicenses.Add(item);
      foreach (var item in AllLicenses)
      {
        var normalizedKey = LicenseHelper.NormalizeLicenseKey(item.LicenseKey);
        if (FreeDRDCLicenses.Contains(normalizedKey))
          FreeDRDCLicenses.Remove(normalizedKey);
      }
    }
    /// <summary>
    /// The same rebuild as for CC, applied to the Professional key lists.
    /// </summary>
    protected void RefreshProFreeList()
    {
      FreeProLicenses.Clear();
      foreach (var item in AllProLicenses)
        FreeProLicenses.Add(item);
      foreach (var item in AllLicenses)
      {
        var normalizedKey = LicenseHelper.NormalizeLicenseKey(item.LicenseKey);
        if (FreeProLicenses.Contains(normalizedKey))
          FreeProLicenses.Remove(normalizedKey);
      }
    }


    #region Next

    /// <summary>
    /// With no target devices there are no rows, so this is true as soon as the model is set.
    /// </summary>
    public bool CanGoForward
    {
      get
      {
        return (model != null) && !AllLicenses.Any(x => x.ValidationError != LicenseError.NoError);
      }
    }

    /// <summary>
    /// Does nothing; keys are written in OnInternalNext.
    /// </summary>
    public void OnGoForward(CancelEventArgs e)
    {
    }

    #endregion Next

    #region Back

    /// <summary>
    /// Going back only needs the page to have loaded its model.
    /// </summary>
    public bool CanGoBack
    {
      get
      {
        return (model != null);
      }
    }

    public void OnGoBack(CancelEventArgs e)
    {
    }

    #endregion Back

  }
}
