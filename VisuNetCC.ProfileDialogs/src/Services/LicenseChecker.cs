/*
 * Answers license questions for a device from the database. One path decodes the license keys
 * stored in the device's offline data against its last shell version. The other reads license rows
 * assigned to the device and decodes each with that row's own shell version. Each query opens and
 * disposes its own database context, obtained from the IoC-resolved provider.
 */
namespace VisuNetCC.ProfileDialogs.Services
{
	using System;
	using System.Linq;
	using Microsoft.EntityFrameworkCore;
	using Db.Interfaces;
	using Db.Models;
	using VisuNetCC4.Shared.Services;
	using VisuNetServiceContracts;

	public class LicenseChecker
	{
		private readonly IDbProvider dbProvider;

		/// <summary>
		/// The provider is resolved once from the IoC container, so it must be registered before
		/// any instance is constructed.
		/// </summary>
		public LicenseChecker()
		{
			this.dbProvider = Infrastructure.IoC.Instance.Get<IDbProvider>();
		}

		/// <summary>
		/// First throws if no device has this id, and the Version constructor throws on an
		/// unparsable LastShellVersion. DefaultIfEmpty turns an empty key list into a single None
		/// entry, which passes only when RequiredLicense is zero. A license qualifies only if it
		/// holds every required bit. For example, with required 0x6, a license of 0x7 passes
		/// because 0x7 &amp; 0x6 equals 0x6, while 0x4 fails.
		/// </summary>
		public virtual bool RmHasLicenseForProfileType(ProfileTypeInformation profileType, int deviceId)
		{
			DeviceModel device;
			using (var db = this.dbProvider.GetDb())
			{
				device = db.Devices.Include(x => x.OfflineData).First(x => x.Id == deviceId);
			}

			var offlineDataVersion = new Version(device.OfflineData.LastShellVersion);

			return device.OfflineData.OfflineData.LicenseKeys.Select(
				lic => LicenseInformationService.GetLicenseInformation(lic, offlineDataVersion)
				)
				.DefaultIfEmpty(LicenseInfoEnum.None)
				.Any(license => ((uint)license & profileType.RequiredLicense) ==
				                profileType.RequiredLicense);
		}

		/// <summary>
		/// Returns false when the type string isn't among the device's available profile types,
		/// without evaluating licenses.
		/// </summary>
		public virtual bool RmHasLicenseForProfileType(string profileTypeString, int deviceId)
		{
			var profileType = GetProfileType(profileTypeString, deviceId);
			
			if (profileType == null)
			{
				return false;
			}

			return this.RmHasLicenseForProfileType(profileType, deviceId);
		}

		public virtual bool RmHasCCLicense(int deviceId)
		{
			return RMHasLicense(deviceId, LicenseInfoEnum.CCMask);
		}

		public virtual bool RmHasProLicense(int deviceId)
		{
			return RMHasLicense(deviceId, LicenseInfoEnum.ProMask);
		}

		/// <summary>
		/// True as soon as any license assigned to the device shares its key with another row
		/// anywhere in the Licenses table. Returns false when the device has no licenses.
		/// </summary>
		public virtual bool RMHasDuplicatedLicense(int deviceId)
		{
			using (var db = this.dbProvider.GetDb())
			{
				var licenses = db.Licenses.Include(x => x.AssignedDevice).Where(x => x.AssignedDevice.Id == deviceId).ToList();

				if (!licenses.Any())
				{
					return false;
				}

				foreach (var currentLicenseToCheck in licenses)
				{
					// values which for some reason have duplicates in live data
					if ((int)currentLicenseToCheck.Type == 0x8d00 || (int)currentLicenseToCheck.Type == 0x9900 || (int)currentLicenseToCheck.Type == 0x8b00 || (int)currentLicenseToCheck.Type == 0xff00)
					{
						continue;
					}

					// The count includes the license itself, so only a value above one means
					// another row has the same key.
					if (db.Licenses.Where(x => x.Key == currentLicenseToCheck.Key).Count() > 1)
					{
						return true;
					}
				}
			}

			return false;
		}

		/// <summary>
		/// First throws InvalidOperationException when no device matches. Null is returned when the
		/// offline data or its profile-type list is missing, or when no entry's Type equals the
		/// string exactly (case-sensitive).
		/// </summary>
		private VisuNetServiceContracts.ProfileTypeInformation GetProfileType(string profileType, int deviceId)
		{
			DeviceModel device;
			using (var db = this.dbProvider.GetDb())
			{
				device = db.Devices.Include(x => x.OfflineData).First(x => x.Id == deviceId);
			}

			if (device == null)
			{
				return null;
			}

			var rmOffline = device.OfflineData.OfflineData;
			if (rmOffline == null)
			{
				return null;
			}

			var availableProfiles = rmOffline.AvailableProfileTypes2;

			return availableProfiles?.FirstOrDefault(pt => pt.Type == profileType);
		}

		/// <summary>
		/// Unlike the profile-type check, this one passes if any license shares at least one bit
		/// with the mask. Any exception, such as a database error or an unparsable RMShellVersion,
		/// is logged and reported as false.
		/// </summary>
		private bool RMHasLicense(int deviceId, LicenseInfoEnum licenseEnum)
		{
			try
			{
				bool? result = false;
				using (var db = this.dbProvider.GetDb())
				{
					var licenses = db.Licenses.Include(x => x.AssignedDevice).Where(x => x.AssignedDevice.Id == deviceId).ToList();

					if (!licenses.Any())
					{
						return false;
					}

					result = licenses?.Select(
						x => LicenseInformationService.GetLicenseInformation(x.Key, new Version(x.RMShellVersion)))
						.Any(license => (license & licenseEnum) != 0);
				}

				return result == true;
			}
			catch (Exception e)
			{
				Infrastructure.Log.Error(this, "Could not get license infos.", e);
				return false;
			}
		}
	}
}
