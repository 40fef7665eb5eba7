/*
 * Builds device view items of a requested DeviceItem subtype and fills them from the device's
 * database record. CreateItem constructs the item with its device id, then casts it to dynamic so
 * the runtime picks the FillItem overload that matches the item's actual type. Each specialised
 * overload first calls the overload for its base type, so the shared fields are set before the
 * extra ones. It then opens its own database context to reload the device with the navigations it
 * needs. Any failure along the way is logged and rethrown as
 * UnknownTypeDeviceItemFactoryException.
 */
using System.Linq;
using Microsoft.EntityFrameworkCore;
using VisuNetCC.Db.Interfaces;
using VisuNetCC.Db.Models;
using VisuNetCC.Infrastructure;
using VisuNetCC.Infrastructure.Exceptions;
using VisuNetCC.Infrastructure.Extensions;
using VisuNetCC.Interfaces;
using VisuNetCC.Models;

namespace VisuNetCC.DataTypes.DeviceItems
{
    public class DeviceItemFactory : IDeviceItemFactory
    {
        /// <summary>
        /// Every FillItem overload gets a fresh context from this provider and disposes it before
        /// mapping any fields, so mapping works only on entities loaded inside the using block.
        /// </summary>
        private readonly IDbProvider dbProvider;

        public DeviceItemFactory(IDbProvider dbProvider)
        {
            this.dbProvider = dbProvider;
        }

        /// <summary>
        /// T needs a public constructor that takes a single int device id. Without one, Activator
        /// throws and the error surfaces as UnknownTypeDeviceItemFactoryException.
        /// </summary>
        public T CreateItem<T>(int deviceId) where T : DeviceItem
        {
            try
            {
                var item = System.Activator.CreateInstance(typeof(T), deviceId);
                // Casting to dynamic moves overload resolution to run time, so a
                // FirmwareUpdateDeviceItem reaches its own FillItem rather than the DeviceItem
                // one. A subtype with no overload of its own falls back to the overload for its
                // nearest base type.
                return this.FillItem((dynamic)item) as T;
            }
            catch (System.Exception ex)
            {
                Log.Error(this, "Could not create item", ex);
                // The catch wraps every failure, including a missing device row or an error while
                // filling, not only an unknown type, and keeps the original as the inner
                // exception.
                throw new UnknownTypeDeviceItemFactoryException(string.Format("Unknown Type of {0}", typeof(T)), ex);
            }
        }

        /// <summary>
        /// Sets the fields shared by all item types. It prefers live OnlineData values, falls back
        /// to stored OfflineData values, and otherwise uses empty strings or false.
        /// </summary>
        private DeviceItem FillItem(DeviceItem deviceItem)
        {
            int deviceId = deviceItem.DeviceId;
            DeviceModel device;

            using (var db = this.dbProvider.GetDb())
            {
                // First throws when no device has this id, so device is never null after this
                // query; CreateItem wraps that error.
                device = db.Devices
                           .Include(x => x.OnlineData)
                           .Include(x => x.OfflineData)
                           .Include(x => x.ParentGroup)
                           .First(x => x.Id == deviceId);
            }

            deviceItem.Description = device?.OnlineData?.OnlineData?.Description ?? device?.OfflineData?.OfflineData?.ComputerDescription ?? string.Empty;
            deviceItem.ServiceVersion = device?.OnlineData?.CurrentServiceVersion ?? device?.OfflineData?.LastServiceVersion ?? string.Empty;
            deviceItem.ShellVersion = device?.OnlineData?.OnlineData?.ShellVersion ?? device?.OfflineData?.OfflineData?.ShellVersion ?? string.Empty;
            deviceItem.Serial = device?.OnlineData?.OnlineData?.SerialNumber ?? device?.OfflineData?.OfflineData?.SerialNumber ?? string.Empty;
            // The write filter state has no offline fallback, so missing online data gives false.
            deviceItem.IsWriteFilterEnabled = device?.OnlineData?.OnlineData?.UnifiedWriteFilterOnlineData?.IsEnabledCurrentSession ?? false;

            // The IP slots map to adapter indexes 0 and 1. The online adapter at an index wins,
            // and the offline adapter at the same index is used only when the online address is
            // null or empty. For example, if the second online adapter has an empty address,
            // SecondIp is taken from the second offline adapter. The result can still be null when
            // the chosen entry or its address is null.
            var firstIp = string.Empty;
            if (device?.OnlineData?.OnlineData?.NetworkAdaptersOnlineData != null && device.OnlineData?.OnlineData?.NetworkAdaptersOnlineData.Length > 0)
            {
                firstIp = device?.OnlineData?.OnlineData?.NetworkAdaptersOnlineData[0]?.CurrentIpAddress;
            }
            if (string.IsNullOrEmpty(firstIp))
            {
                if (device?.OfflineData?.OfflineData?.NetworkAdapterInfo != null && device.OfflineData?.OfflineData?.NetworkAdapterInfo.Length > 0)
                {
                    firstIp = device?.OfflineData?.OfflineData?.NetworkAdapterInfo[0]?.IpAddress;
                }
            }
            deviceItem.FirstIp = firstIp;

            // Uses the same rule as the first IP, but a list needs more than one entry to be read.
            var secondIp = string.Empty;
            if (device?.OnlineData?.OnlineData?.NetworkAdaptersOnlineData != null && device.OnlineData?.OnlineData?.NetworkAdaptersOnlineData.Length > 1)
            {
                secondIp = device?.OnlineData?.OnlineData?.NetworkAdaptersOnlineData[1]?.CurrentIpAddress;
            }
            if (string.IsNullOrEmpty(secondIp))
            {
                if (device?.OfflineData?.OfflineData?.NetworkAdapterInfo != null && device.OfflineData?.OfflineData?.NetworkAdapterInfo.Length > 1)
                {
                    secondIp = device?.OfflineData?.OfflineData?.NetworkAdapterInfo[1]?.IpAddress;
                }
            }
            deviceItem.SecondIp = secondIp;

            deviceItem.OnlineStatus = device.Status;
            deviceItem.HostName = device?.HostName ?? string.Empty;
            deviceItem.Name = device?.Name ?? string.Empty;
            deviceItem.Screenshot = device?.OnlineData?.OnlineData?.Screenshot ?? null;

            // -1 marks a device that has no parent group.
            if (device.ParentGroup != null)
            {
                deviceItem.ParentGroupId = device.ParentGroup.Id;
            }
            else
            {
                deviceItem.ParentGroupId = -1;
            }

            return deviceItem;
        }

        /// <summary>
        /// Fills the base fields, then asks the version tester, built from the online service and
        /// shell versions, whether cleanup is supported. The partition figures are read only when
        /// it is; otherwise fixed fallback values are set.
        /// </summary>
        private DiskDeviceItem FillItem(DiskDeviceItem diskDeviceItem)
        {
            // The base overload returns the same instance it received, so this cast always
            // succeeds.
            diskDeviceItem = (DiskDeviceItem)this.FillItem((DeviceItem)diskDeviceItem);

            int deviceId = diskDeviceItem.DeviceId;
            DeviceModel device;

            using (var db = this.dbProvider.GetDb())
            {
                device = db.Devices.Include(x => x.OnlineData)
                        .Include(x => x.OfflineData)
                        .First(x => x.Id == deviceId);
            }
            var tester = new VersionCapabilityTester(device.OnlineData?.CurrentServiceVersion, device.OnlineData?.OnlineData?.ShellVersion);
            if (tester.SupportsCleanup())
            {
                diskDeviceItem.CleanupSupported = true;
                diskDeviceItem.DiskSpacePercentage = this.CalculateDiskPercentage(device);
                diskDeviceItem.DiskSpaceText = this.CreateDiskSpaceText(device);
                diskDeviceItem.DefaultWarningDiskSpace = this.CheckIfDefaultWarningDiskSpace(device);
            }
            else
            {
                diskDeviceItem.CleanupSupported = false;
                diskDeviceItem.DiskSpacePercentage = 0;
                diskDeviceItem.DiskSpaceText = "Not Supported - Update RM Shell";
                diskDeviceItem.DefaultWarningDiskSpace = false;
            }
            return diskDeviceItem;
        }

        /// <summary>
        /// Returns true when the Windows partition's free space, converted by
        /// HelperFunctions.ConvertBytesToGB, is under 4. Missing performance data or a negative
        /// available value means no warning.
        /// </summary>
        private bool CheckIfDefaultWarningDiskSpace(DeviceModel deviceModel)
        {
            if (deviceModel?.OnlineData?.OnlineData?.PerformanceData == null)
            {
                return false;
            }

            long available = deviceModel.OnlineData.OnlineData.PerformanceData.WindowsPartitionAvailable;

            if (available < 0)
            {
                return false;
            }
            var freeGB = HelperFunctions.ConvertBytesToGB(available);
            return freeGB < 4;
        }


        /// <summary>
        /// Gives the percentage of the Windows partition in use. Example: total 200, available 50,
        /// so used is 150, 150/200 = 0.75, giving 75. Missing data, a total of zero or less,
        /// negative available, available above total, or zero used all give 0.
        /// </summary>
        private int CalculateDiskPercentage(DeviceModel deviceModel)
        {
            if (deviceModel?.OnlineData?.OnlineData?.PerformanceData == null)
            {
                return 0;
            }

            long available = deviceModel.OnlineData.OnlineData.PerformanceData.WindowsPartitionAvailable;

            long total = deviceModel.OnlineData.OnlineData.PerformanceData.WindowsPartitionTotal;
            if (total <= 0)
            {
                return 0;
            }
            if (available < 0)
            {
                return 0;
            }
            if (total < available)
            {
                return 0;
            }

            var used = total - available;
            if (used <= 0)
            {
                return 0;
            }

            // The int cast truncates, so 99.9 percent is reported as 99.
            return (int)((used / (float)total) * 100);
        }

        /// <summary>
        /// Builds text showing free versus total space in gigabytes, each formatted with N2 (two
        /// decimals, using the current culture's separators). Unlike the percentage, this method
        /// does not reject an available value above the total.
        /// </summary>
        private string CreateDiskSpaceText(DeviceModel deviceModel)
        {
            if (deviceModel?.OnlineData?.OnlineData?.PerformanceData == null)
            {
                return "Invalid Data";
            }

            long available = deviceModel.OnlineData.OnlineData.PerformanceData.WindowsPartitionAvailable;

            long total = deviceModel.OnlineData.OnlineData.PerformanceData.WindowsPartitionTotal;
            if (total <= 0)
            {
                return "Invalid Data";
            }
            if (available < 0)
            {
                return "Invalid Data";
            }

            var freeGB = HelperFunctions.ConvertBytesToGB(available);
            var totalGB = HelperFunctions.ConvertBytesToGB(total);
            return $"{freeGB:N2} GB free of {totalGB:N2} GB";
        }

        /// <summary>
        /// Builds on the disk overload, so this item also carries the disk fields, and three
        /// separate database loads happen in total.
        /// </summary>
        private FirmwareUpdateDeviceItem FillItem(FirmwareUpdateDeviceItem firmwareUpdateDeviceItem)
        {
            firmwareUpdateDeviceItem = (FirmwareUpdateDeviceItem)this.FillItem((DiskDeviceItem)firmwareUpdateDeviceItem);
            int deviceId = firmwareUpdateDeviceItem.DeviceId;
            DeviceModel device;
            using (var db = this.dbProvider.GetDb())
            {
                device = db.Devices
                    .Include(x => x.OnlineData)
                    .Include(x => x.OfflineData)
                    .First(x => x.Id == deviceId);
            }

            firmwareUpdateDeviceItem.ReleaseId = device?.OnlineData?.OnlineData?.OsInformation?.ReleaseId ?? null;
            // Without performance data the flag is false whatever the versions are; otherwise the
            // version tester decides.
            if (device?.OnlineData?.OnlineData?.PerformanceData == null)
            {
                firmwareUpdateDeviceItem.SupportsPerformanceData = false;
            }
            else
            {
                var tester = new VersionCapabilityTester(device?.OnlineData?.CurrentServiceVersion, device?.OnlineData?.OnlineData?.ShellVersion);
                firmwareUpdateDeviceItem.SupportsPerformanceData = tester.SupportsPerformanceData();
            }
            // Missing performance data gives 0, which cannot be told apart from a reported zero
            // free space.
            firmwareUpdateDeviceItem.WindowsPartitionAvailable = device?.OnlineData?.OnlineData?.PerformanceData?.WindowsPartitionAvailable ?? 0;
            return firmwareUpdateDeviceItem;
        }

        /// <summary>
        /// Adds the factory reset and service versions from online data only; the compatibility
        /// values on the item are not set here.
        /// </summary>
        private FactoryResetDeviceItem FillItem(FactoryResetDeviceItem factoryResetDeviceItem)
        {
            factoryResetDeviceItem = (FactoryResetDeviceItem)this.FillItem((DeviceItem)factoryResetDeviceItem);
            int deviceId = factoryResetDeviceItem.DeviceId;
            DeviceModel device;
            using (var db = this.dbProvider.GetDb())
            {
                device = db.Devices.Include(x => x.OnlineData)
                    .First(x => x.Id == deviceId);
            }

            factoryResetDeviceItem.FactoryResetVersion = device?.OnlineData?.OnlineData?.FactoryResetVersion ?? string.Empty;
            factoryResetDeviceItem.CurrentServiceVersion = device?.OnlineData?.CurrentServiceVersion ?? string.Empty;
            return factoryResetDeviceItem;
        }

        private ThemeDeviceItem FillItem(ThemeDeviceItem themeDeviceItem)
        {
            themeDeviceItem = (ThemeDeviceItem)this.FillItem((DeviceItem)themeDeviceItem);
            int deviceId = themeDeviceItem.DeviceId;
            DeviceModel device;
            using (var db = this.dbProvider.GetDb())
            {
                device = db.Devices
                .Include(x => x.OfflineData)
                .First(x => x.Id == deviceId);
            }

            // Licenses come from offline data and are an empty array, never null, when absent.
            themeDeviceItem.Licenses = device?.OfflineData?.OfflineData?.LicenseKeys ?? new string[] { };

            return themeDeviceItem;
        }

        /// <summary>
        /// Loads the device with credentials and parent group included and stores the result of
        /// DataContractCopier.GetDeepCopy for that entity on the item.
        /// </summary>
        private CloneDeviceItem FillItem(CloneDeviceItem cloneDeviceItem)
        {
            cloneDeviceItem = (CloneDeviceItem)this.FillItem((DeviceItem)cloneDeviceItem);

            int deviceId = cloneDeviceItem.DeviceId;
            DeviceModel device;

            using (var db = this.dbProvider.GetDb())
            {
                device = db.Devices.Include(x => x.OnlineData)
                    .Include(x => x.OfflineData)
                    .Include(x => x.Credentials)
                    .Include(x => x.ParentGroup)
                    .First(x => x.Id == deviceId);
            }

            cloneDeviceItem.CloneCopyDevice = DataContractCopier.GetDeepCopy(device);
            return cloneDeviceItem;
        }

        /// <summary>
        /// Summary, factory reset summary and image items need only the base fields. These
        /// overloads exist so the dynamic call resolves to them and the result is cast back to the
        /// specific type.
        /// </summary>
        private SummaryDeviceItem FillItem(SummaryDeviceItem summaryDeviceItem)
        {
            return (SummaryDeviceItem)this.FillItem((DeviceItem)summaryDeviceItem);
        }

        private FactoryResetSummaryDeviceItem FillItem(FactoryResetSummaryDeviceItem factoryResetSummaryDeviceItem)
        {
            return (FactoryResetSummaryDeviceItem)this.FillItem((DeviceItem)factoryResetSummaryDeviceItem);
        }

        private ImageDeviceItem FillItem(ImageDeviceItem imageDeviceItem)
        {
            return (ImageDeviceItem)this.FillItem((DeviceItem)imageDeviceItem);
        }

        private LicenseDeviceItem FillItem(LicenseDeviceItem licenseDeviceItem)
        {
            licenseDeviceItem = (LicenseDeviceItem)this.FillItem((DeviceItem)licenseDeviceItem);

            int deviceId = licenseDeviceItem.DeviceId;
            DeviceModel device;

            using (var db = this.dbProvider.GetDb())
            {
                device = db.Devices
                .Include(x => x.ParentGroup)
                .First(x => x.Id == deviceId);
            }

            // An empty string is used when the device has no parent group.
            licenseDeviceItem.DeviceGroupName = device?.ParentGroup?.Name ?? string.Empty;

            return licenseDeviceItem;
        }

        private RfidDeviceItem FillItem(RfidDeviceItem rfidDeviceItem)
        {
            // Adds licenses and the selected RFID reader name from the offline global settings.
            rfidDeviceItem = (RfidDeviceItem)this.FillItem((DeviceItem)rfidDeviceItem);
            int deviceId = rfidDeviceItem.DeviceId;
            DeviceModel device;

            using (var db = this.dbProvider.GetDb())
            {
                device = db.Devices
                .Include(x => x.OfflineData)
                .Include(x => x.OnlineData)
                .First(x => x.Id == deviceId);
            }

            rfidDeviceItem.Licenses = device?.OfflineData?.OfflineData?.LicenseKeys ?? new string[] { };
            rfidDeviceItem.RfidReaderName = device?.OfflineData?.OfflineData?.GlobalSettings?.SelectedRfidReader ?? string.Empty;

            // Compatibility depends only on whether a reader name is set: any non-empty name gives
            // CompatibleVersion and none gives NotCompatible. No version is compared.
            if (!string.IsNullOrEmpty(rfidDeviceItem.RfidReaderName))
            {
                rfidDeviceItem.IsRfidReaderCompatible = Infrastructure.DataTypes.VersionCompatibility.CompatibleVersion;
            }
            else
            {
                rfidDeviceItem.IsRfidReaderCompatible = Infrastructure.DataTypes.VersionCompatibility.NotCompatible;
            }

            return rfidDeviceItem;
        }
    }
}
