/*
 * Writes changed local user passwords into a device's stored offline security settings as one
 * action step of a credential wizard. It first reads the device's online data to build a
 * VersionCapabilityTester, and it skips with success when Windows authentication is reported.
 * Otherwise it takes the items filed for this device under ChangeLocalUserRole, encrypts each
 * password, and stores it as the administrator or engineer password. A device-changed message is
 * sent after each item. Administrator items are also added under UpdateShell5Communication in the
 * shared CredentialWizardModel.
 */
using DevExpress.Mvvm;
using Microsoft.EntityFrameworkCore;
using VisuNetCC.Db;
using VisuNetCC.Db.Interfaces;
using VisuNetCC.Db.Messages;
using VisuNetCC.Db.Models;
using VisuNetCC.DataTypes.CredentialItems;
using VisuNetCC.Infrastructure;
using VisuNetCC.Models;
using VisuNetCC.Wizards.Credential.Models;
using VisuNetCC4.Shared.Helper;
using VisuNetRMShell4ServiceClient.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Threading.Tasks;

namespace VisuNetCC.Wizards.General.Steps.Credential
{
  public class ChangeLocalUserRoleStep : ActionStep
  {
    public override Action<string> MessageCallback { get; set; }
    public override string Title { get; } = Properties.Strings.ChangeLocalUserRoleStep_ChangeLocalUserRolePassword;

    /// <summary>
    /// Shared wizard state: items are read from its ItemChangesList and Administrator items are
    /// added back into it.
    /// </summary>
    private readonly CredentialWizardModel credentialWizardModel;

    public ChangeLocalUserRoleStep(CredentialWizardModel credentialWizardModel)
    {
      this.credentialWizardModel = credentialWizardModel;
    }

    /// <summary>
    /// Returns true when finished or skipped, and false when security settings are missing or any
    /// exception occurs.
    /// </summary>
    protected override async Task<bool> OnExecute(IRMShell4MaintenanceServiceClient channel,
      InstanceContext context, int deviceId)
    {
      try
      {
        var dbProvider = IoC.Instance.Get<IDbProvider>();
        var messenger = IoC.Instance.Get<IMessenger>();

        MessageCallback.Invoke(Properties.Strings.ChangeLocalUserRoleStep_OnExecute_ChangeLocalUserRolePassword);

        var shellVersion = string.Empty;
        var currentServiceVersion = string.Empty;

        using (var db = dbProvider.GetDb())
        {
          // First throws if no device has this id, and the catch below turns that into a false
          // result.
          var device = db.Devices.Include(x => x.OnlineData)
            .First(x => x.Id == deviceId);

          shellVersion = device?.OnlineData?.OnlineData?.ShellVersion;
          currentServiceVersion = device?.OnlineData?.CurrentServiceVersion;
        }

        var versionCapabilityTester = new VersionCapabilityTester(currentServiceVersion, shellVersion);

        // When the tester reports Windows authentication support, the step only warns and returns
        // true, so the wizard is not stopped.
        if (versionCapabilityTester.SupportsWindowsAuthenticationMechanism())
        {
          Log.Warn(this,
            $"{Properties.Strings.ChangeLocalUserRoleStep_OnExecute_NotSupported} {deviceId}");
          MessageCallback.Invoke(Properties.Strings.ChangeLocalUserRoleStep_OnExecute_NotSupported);

          return true;
        }

        var itemList = GetMatchingCredentialItem(deviceId);

        // Null covers both a missing ChangeLocalUserRole key and no items for this device; both
        // mean nothing to do.
        if (itemList is null)
        {
          Log.Debug(this, "No item selected, skip step.");
          return true;
        }

        // Creating the list up front keeps the indexer in the Administrator branch from throwing
        // KeyNotFoundException.
        if (!credentialWizardModel.ItemChangesList.ContainsKey(
              CredentialStorageKeyEnum.UpdateShell5Communication))
          credentialWizardModel.ItemChangesList.Add(CredentialStorageKeyEnum.UpdateShell5Communication,
            new List<CredentialItem>());

        foreach (var item in itemList)
        {
          // The stored value is the Base64 text of the AES-encrypted bytes, not the plain
          // password.
          var encryptedPassword =
            Convert.ToBase64String(AesEncryption.EncryptStringToBytes(item.Password));

          //Set Passwords
          using (var db = dbProvider.GetDb())
          {
            var device = db.Devices.Include(x => x.OfflineData)
              .First(x => x.Id == deviceId);

            if (device?.OfflineData?.OfflineData?.SecuritySettings is null)
            {
              Log.Error(this, Properties.Strings.ChangeLocalUserRoleStep_OnExecute_OfflineDataFail);
              MessageCallback.Invoke(Properties.Strings.ChangeLocalUserRoleStep_OnExecute_OfflineDataFail);
              return false;
            }

            // This is an exact, case-sensitive match, so any other name, including other casings,
            // sets the engineer password.
            if (string.Equals("Administrator", item.UserName))
            {
              device.OfflineData.OfflineData.SecuritySettings.AdministratorPassword = encryptedPassword;
              credentialWizardModel
                .ItemChangesList[CredentialStorageKeyEnum.UpdateShell5Communication]
                .Add(item);
            }
            else
            {
              device.OfflineData.OfflineData.SecuritySettings.EngineerPassword = encryptedPassword;
            }

            db.OfflineData.Update(device.OfflineData);
            await db.SaveChangesAsync();
          }

          // Sent once per item, after that item's save has finished.
          messenger.Send(new DbDeviceChangedMessage(deviceId, DeviceChangeType.Changed, false));
        }

        return true;
      }
      catch (Exception e)
      {
        Log.Error(this, Properties.Strings.ChangeLocalUserRoleStep_OnExecute_Exception, e);
        MessageCallback.Invoke(string.Format(Properties.Strings.ChangeLocalUserRoleStep_OnExecute_Exception,
          e.Message));
        return false;
      }
    }

    private List<UserNameCredentialItem> GetMatchingCredentialItem(int deviceId)
    {
      if (!credentialWizardModel.ItemChangesList.ContainsKey(CredentialStorageKeyEnum.ChangeLocalUserRole))
      {
        Log.Error(this, "Could not find matching Credential Item. Key is not available.");
        return null;
      }

      // Cast throws if a matching item is not a UserNameCredentialItem, and OnExecute's catch
      // reports that as a failure.
      var itemList = credentialWizardModel.ItemChangesList[CredentialStorageKeyEnum.ChangeLocalUserRole]
        .Where(x => x.DeviceId == deviceId)
        .Cast<UserNameCredentialItem>()
        .ToList();

      // Count is never negative, so this only catches the empty list.
      if (itemList.Count <= 0)
      {
        Log.Error(this, "No item was found. Maybe no password was set?");
        return null;
      }

      return itemList;
    }
  }
}
