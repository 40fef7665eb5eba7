/*
 * Builds flat lists of credential rows, each tagged with a device's id, name, parent group id and
 * group name. Every public method opens its own database context from the provider resolved at
 * construction. It eagerly loads devices with their online data, offline data and parent group,
 * turns them into a list, and then maps each device to zero or more rows. Most methods look only
 * at devices whose status is Online. The two communication-credential methods instead load every
 * device with its stored credentials and filter by authentication mode. Only the local-users
 * method contacts the devices themselves, through a service instance obtained per device id.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using VisuNetCC.CommunicationServices;
using VisuNetCC.Db;
using VisuNetCC.Db.Interfaces;
using VisuNetCC.DataTypes.CredentialItems;
using VisuNetCC.Infrastructure.DataTypes;
using VisuNetCC.Infrastructure;
using VisuNetCC.Interfaces;
using VisuNetCC.Models;
using VisuNetCC.Views.RMDevices.DataTypes;
using VisuNetServiceContracts;

namespace VisuNetCC.Services
{
    public class CredentialItemProvider : ICredentialItemProvider
    {
        private readonly IDbProvider dbProvider;

        /// <summary>
        /// The database provider comes from the global IoC container when the object is built, so
        /// IDbProvider must already be registered. Each method later asks this one provider for a
        /// fresh context and disposes it before building rows.
        /// </summary>
        public CredentialItemProvider()
        {
            this.dbProvider = IoC.Instance.Get<IDbProvider>();
        }

        public async Task<List<OldPasswordAndUserNameCredentialItem>> GetLocalUsersAsync()
        {
            // The locator is resolved again on every call and is asked below for one service
            // instance per device id.
            var deviceServiceLocator = IoC.Instance.Get<RmDeviceServiceLocator>();

            var items = new List<OldPasswordAndUserNameCredentialItem>();

            var onlineDevices = new List<Db.Models.DeviceModel>();

            using (var db = dbProvider.GetDb())
            {
                // ToList runs the query inside the using block, so the devices and their included
                // navigation data are in memory before the context is disposed. If enumeration
                // were deferred past the block, it would hit a disposed context. Devices in any
                // status other than Online are dropped here.
                onlineDevices = db.Devices.Include(x => x.OnlineData).Include(x => x.OfflineData).Include(x => x.ParentGroup).Where(x => x.Status == Db.Models.ConnectionStatus.Online).ToList();
            }

            foreach (var currentDevice in onlineDevices)
            {
                // Whether a device can list its local users depends on both its service version
                // and the shell version from its online snapshot. Devices that fail this test add
                // no rows and raise no error.
                var versionCapabilityTester = new VersionCapabilityTester(currentDevice.OnlineData.CurrentServiceVersion, currentDevice.OnlineData.OnlineData.ShellVersion);
                if (versionCapabilityTester.SupportsGetLocalUserInterface())
                {
                    // Devices are queried one after another, each awaited before the next starts,
                    // so the total time grows with the number of capable online devices. An
                    // exception from any single device ends the whole call, and the rows gathered
                    // so far are lost.
                    var localUsers = await deviceServiceLocator.GetInstance(currentDevice.Id).GetLocalUsersAsync();

                    foreach (var newLocalUser in localUsers)
                    {
                        // One row is added per user the device reports. A device with no parent
                        // group gets group id 0 and a null group name, as in every method here.
                        var newItem = new OldPasswordAndUserNameCredentialItem()
                        {
                            DeviceId = currentDevice.Id,
                            DeviceName = currentDevice.Name,
                            DeviceGroupId = currentDevice.ParentGroup?.Id ?? 0,
                            DeviceGroupName = currentDevice.ParentGroup?.Name,
                            UserName = newLocalUser.UserName
                        };

                        items.Add(newItem);
                    }
                }
            }

            return items;
        }

        public List<UserNameCredentialItem> GetLocalUserRoles()
        {
            var items = new List<UserNameCredentialItem>();

            var onlineDevices = new List<Db.Models.DeviceModel>();

            using (var db = dbProvider.GetDb())
            {
                onlineDevices = db.Devices.Include(x => x.OnlineData).Include(x => x.OfflineData).Include(x => x.ParentGroup).Where(x => x.Status == Db.Models.ConnectionStatus.Online).ToList();
            }

            // The version check compares text by prefix. A last shell version of "5.1" qualifies,
            // while "6.0" or "15.2" does not. Devices with no offline data or no recorded version
            // are skipped.
            foreach (var currentDevice in onlineDevices.Where(x => x.OfflineData?.LastShellVersion != null && x.OfflineData.LastShellVersion.StartsWith("5.")))
            {
                // Each qualifying device yields exactly two rows, the fixed user names
                // Administrator and Engineer, without contacting the device.
                var newAdministratorItem = new UserNameCredentialItem()
                {
                    DeviceId = currentDevice.Id,
                    DeviceName = currentDevice.Name,
                    DeviceGroupId = currentDevice.ParentGroup?.Id ?? 0,
                    DeviceGroupName = currentDevice.ParentGroup?.Name,
                    UserName = "Administrator"
                };

                items.Add(newAdministratorItem);

                var newRoleItem = new UserNameCredentialItem()
                {
                    DeviceId = currentDevice.Id,
                    DeviceName = currentDevice.Name,
                    DeviceGroupId = currentDevice.ParentGroup?.Id ?? 0,
                    DeviceGroupName = currentDevice.ParentGroup?.Name,
                    UserName = "Engineer"
                };

                items.Add(newRoleItem);
            }

            return items;
        }

        public List<CredentialItem> GetDesktopSharingPasswords()
        {
            var items = new List<CredentialItem>();
            var onlineDevices = new List<Db.Models.DeviceModel>();

            using (var db = dbProvider.GetDb())
            {
                onlineDevices = db.Devices.Include(x => x.OnlineData).Include(x => x.OfflineData).Include(x => x.ParentGroup).Where(x => x.Status == Db.Models.ConnectionStatus.Online).ToList();
            }

            foreach (var currentDevice in onlineDevices)
            {
                // Each online device gives one row with only device and group fields and no user
                // name.
                var newItem = new CredentialItem()
                {
                    DeviceId = currentDevice.Id,
                    DeviceName = currentDevice.Name,
                    DeviceGroupId = currentDevice.ParentGroup?.Id ?? 0,
                    DeviceGroupName = currentDevice.ParentGroup?.Name
                };

                items.Add(newItem);
            }

            return items;
        }

        public List<CredentialItem> GetSmartScreenSaverPin()
        {
            var items = new List<CredentialItem>();
            var onlineDevices = new List<Db.Models.DeviceModel>();

            using (var db = dbProvider.GetDb())
            {
                onlineDevices = db.Devices.Include(x => x.OnlineData).Include(x => x.OfflineData).Include(x => x.ParentGroup).Where(x => x.Status == Db.Models.ConnectionStatus.Online).ToList();
            }

            foreach (var currentDevice in onlineDevices)
            {
                // Same row shape as the desktop sharing list: one row per online device and no
                // user name.
                var newItem = new CredentialItem()
                {
                    DeviceId = currentDevice.Id,
                    DeviceName = currentDevice.Name,
                    DeviceGroupId = currentDevice.ParentGroup?.Id ?? 0,
                    DeviceGroupName = currentDevice.ParentGroup?.Name
                };

                items.Add(newItem);
            }

            return items;
        }

        public List<CredentialItem> GetFactoryResetPasswords()
        {
            var items = new List<CredentialItem>();
            var onlineDevices = new List<Db.Models.DeviceModel>();

            using (var db = dbProvider.GetDb())
            {
                onlineDevices = db.Devices.Include(x => x.OnlineData).Include(x => x.OfflineData).Include(x => x.ParentGroup).Where(x => x.Status == Db.Models.ConnectionStatus.Online).ToList();
            }

            foreach (var currentDevice in onlineDevices)
            {
                // Same per-device rows as the two methods above, again without a user name.
                var newItem = new CredentialItem()
                {
                    DeviceId = currentDevice.Id,
                    DeviceName = currentDevice.Name,
                    DeviceGroupId = currentDevice.ParentGroup?.Id ?? 0,
                    DeviceGroupName = currentDevice.ParentGroup?.Name,
                };

                
                items.Add(newItem);
            }

            return items;
        }

        public List<ProfileCredentialItem> GetProfileCredentials()
        {
            var items = new List<ProfileCredentialItem>();
            var onlineDevices = new List<Db.Models.DeviceModel>();

            using (var db = dbProvider.GetDb())
            {
                onlineDevices = db.Devices.Include(x => x.OnlineData).Include(x => x.OfflineData).Include(x => x.ParentGroup).Where(x => x.Status == Db.Models.ConnectionStatus.Online).ToList();
            }

            foreach (var currentDevice in onlineDevices)
            {
                // Devices that have no offline snapshot contribute no profile rows.
                if (currentDevice?.OfflineData?.OfflineData != null)
                {
                    foreach (var profileInformation in currentDevice.OfflineData.OfflineData.ProfilesInfo)
                    {
                        // Each stored profile description is turned into a typed profile item, and
                        // the item's runtime type picks the label written into the row.
                        var profileItem = ProfileItem.Create(profileInformation);

                        string profileType = null;

                        if (profileItem is ProfileItemCloneDisplay)
                        {
                            profileType = "Desktop Sharing";
                        }
                        else if (profileItem is ProfileItemDrdc)
                        {
                            profileType = "DRDC";
                        }
                        else if (profileItem is ProfileItemRaritanKvm)
                        {
                            profileType = "Raritan KVM";
                        }
                        else if (profileItem is ProfileItemRdp)
                        {
                            profileType = "RDP";
                        }
                        else if (profileItem is ProfileItemVnc)
                        {
                            profileType = "VNC";
                        }
                        else
                        {
                            // Profile items that match none of the five recognized types produce
                            // no row, and the loop moves on to the next profile.
                            continue;
                        }

                        // A null user name on the profile becomes an empty string. The profile
                        // name and GUID come from the profile that the item references.
                        var newItem = new ProfileCredentialItem()
                        {
                            DeviceId = currentDevice.Id,
                            DeviceName = currentDevice.Name,
                            DeviceGroupId = currentDevice.ParentGroup?.Id ?? 0,
                            DeviceGroupName = currentDevice.ParentGroup?.Name,
                            UserName = profileItem?.Username ?? string.Empty,
                            ProfileName = profileItem.ReferencedProfile.Name,
                            ProfileType = profileType,
                            ProfileUuid = profileItem.ReferencedProfile.Guid
                        };

                        items.Add(newItem);
                    }
                }
            }

            return items;
        }

        public List<UserNameCredentialItem> GetAutoLogonCredentials()
        {
            var items = new List<UserNameCredentialItem>();
            var devices = new List<Db.Models.DeviceModel>();
            // In a regular C# string the escaped pair is a single backslash, so domain PLANT and
            // user op format as PLANT\op.
            string userEmailStringFormat = "{0}\\{1}";

            using (var db = dbProvider.GetDb())
            {
                devices = db.Devices.Include(x => x.OnlineData).Include(x => x.OfflineData).Include(x => x.ParentGroup).Where(x => x.Status == Db.Models.ConnectionStatus.Online).ToList();
            }

            // Only devices whose last shell version text starts with "6." are considered, for
            // example "6.2" but not "5.9" or "16.0".
            foreach (var currentDevice in devices.Where(x => x.OfflineData?.LastShellVersion != null && x.OfflineData.LastShellVersion.StartsWith("6.")))
            {
                // Missing online data, a missing inner snapshot or missing auto logon settings all
                // count as auto logon disabled.
                var isAutoLogonEnabled = currentDevice.OnlineData?.OnlineData?.AutoLogon != null ? currentDevice.OnlineData.OnlineData.AutoLogon.IsEnabled : false;

                if (isAutoLogonEnabled)
                {
                    // When the configured domain is null or empty, the device host name takes its
                    // place. For example, host PC01 with user op gives PC01\op.
                    var username = string.Format(
                        userEmailStringFormat,
                        string.IsNullOrEmpty(currentDevice.OnlineData.OnlineData.AutoLogon.Domain)
                            ? currentDevice.HostName
                            : currentDevice.OnlineData.OnlineData.AutoLogon.Domain,
                        currentDevice.OnlineData.OnlineData.AutoLogon.Username);

                    var newUnsecureLocalItem = new UserNameCredentialItem()
                    {
                        DeviceId = currentDevice.Id,
                        DeviceName = currentDevice.Name,
                        DeviceGroupId = currentDevice.ParentGroup?.Id ?? 0,
                        DeviceGroupName = currentDevice.ParentGroup?.Name,
                        UserName = username
                    };

                    items.Add(newUnsecureLocalItem);
                }
            }

            return items;
        }

        public List<UserNameCredentialItem> GetRMShell6CommunicationCredentials()
        {
            var items = new List<UserNameCredentialItem>();
            var devices = new List<Db.Models.DeviceModel>();

            using (var db = dbProvider.GetDb())
            {
                // Unlike the methods above, this query has no status filter, so offline devices
                // are included too. It also loads the stored credentials that the mode check below
                // reads.
                devices = db.Devices.Include(x => x.OnlineData).Include(x => x.OfflineData).Include(x => x.ParentGroup).Include(x => x.Credentials).ToList();
            }

            foreach (var currentDevice in devices)
            {
                // Only devices set to Windows authentication add a row, and
                // that row uses the stored Windows user name.
                if (currentDevice.Credentials.AuthenticationMode == AuthenticationModeEnum.WindowsAuthentication)
                {
                    var newItem = new UserNameCredentialItem()
                    {
                        DeviceId = currentDevice.Id,
                        DeviceName = currentDevice.Name,
                        DeviceGroupId = currentDevice.ParentGroup?.Id ?? 0,
                        DeviceGroupName = currentDevice.ParentGroup?.Name,
                        UserName = currentDevice.Credentials.WindowsUserName
                    };

                    items.Add(newItem);
                }
            }

            return items;
        }

        public List<UserNameCredentialItem> GetRMShell5CommunicationCredentials()
        {
            var items = new List<UserNameCredentialItem>();
            var devices = new List<Db.Models.DeviceModel>();

            using (var db = dbProvider.GetDb())
            {
                // Like the Shell 6 variant, this loads every device regardless of connection
                // status, together with its stored credentials.
                devices = db.Devices.Include(x => x.OnlineData).Include(x => x.OfflineData).Include(x => x.ParentGroup).Include(x => x.Credentials).ToList();
            }

            foreach (var currentDevice in devices)
            {
                // Each device set to basic authentication gets one row with the fixed user name
                // Administrator rather than a stored name. Devices in other modes add nothing.
                if (currentDevice.Credentials.AuthenticationMode == AuthenticationModeEnum.BasicAuthentication)
                {
                    var newItem = new UserNameCredentialItem()
                    {
                        DeviceId = currentDevice.Id,
                        DeviceName = currentDevice.Name,
                        DeviceGroupId = currentDevice.ParentGroup?.Id ?? 0,
                        DeviceGroupName = currentDevice.ParentGroup?.Name,
                        UserName = "Administrator"
                    };

                    items.Add(newItem);
                }
            }

            return items;
        }
    }
}
