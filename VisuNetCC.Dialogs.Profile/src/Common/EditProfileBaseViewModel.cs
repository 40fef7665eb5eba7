/*
 * Base view model for editing one profile of a device. LoadDoc reads the profile's settings XML
 * from the device's offline data in the database, and SaveDoc writes the edited name and XML back
 * to the entry with the same guid. SaveDoc changes the ProfileInformation that LoadDoc sets, so
 * LoadDoc has to run first.
 */
using System.Linq;
using System.Xml.Linq;
using DevExpress.Mvvm;
using Microsoft.EntityFrameworkCore;
using VisuNetCC.Db.Messages;
using VisuNetCC.Db.Models;
using VisuNetCC.Dialogs.Shared.Common;
using VisuNetCC.Dialogs.Shared.Exceptions;
using VisuNetCC.Infrastructure;
using VisuNetCC.Infrastructure.DataTypes;
using VisuNetCC.Shared.Message;
using VisuNetCC.Views.RMDevices.DataTypes;
using VisuNetServiceContracts;

namespace VisuNetCC.Dialogs.Profile.Common
{
	public abstract class EditProfileBaseViewModel : EditBaseViewModel
	{
		protected ProfileInformation ProfileInformation;

		/// <summary>
		/// Guid and name come from the referenced profile; Icon is taken from the item itself.
		/// </summary>
		protected EditProfileBaseViewModel(ProfileItem profile, int deviceId) : base(deviceId, profile.ReferencedProfile.Guid, profile.ReferencedProfile.Name) => Icon = profile.Icon;

		protected override XElement LoadDoc()
		{
			using(var db = this.dbProvider.GetDb())
			{
				// First throws when no device or guid matches; the ?. chain yields null only when
				// an OfflineData link is null.
				ProfileInformation = db.Devices
					.Include(x => x.OfflineData)
					.First(x => x.Id == DeviceId)?.OfflineData?.OfflineData?.ProfilesInfo.First(x => x.Guid == ItemGuid);
			}

			if (ProfileInformation == null)
			{
				Log.Error(this, $"Could not load Profile: {ItemGuid} from device {DeviceId}.");
				throw new EditDialogException($"Could not load Profile: {ItemGuid} from device {DeviceId}.");
			}

			ItemName = ProfileInformation.Name;
			// XElement.Parse throws on malformed or null SettingsXml.
			return XElement.Parse(ProfileInformation.SettingsXml);
		}

		protected override void SaveDoc()
		{
			ProfileInformation.Name = ItemName;
			ProfileInformation.SettingsXml = Doc.ToString();

			using(var db = this.dbProvider.GetDb())
			{
				var device = db.Devices.Include(x => x.OfflineData).First(x => x.Id == DeviceId);
				if(device is null)
					throw new EditDialogException("Could not get DB.");

				var profiles = device?.OfflineData?.OfflineData?.ProfilesInfo.ToList();
				if (profiles == null)
					throw new EditDialogException("Could not save profile. No profile was found inside the DB.");

				// The edited entry is swapped in at its own index, so the other profiles and their
				// order stay as they were.
				var index = profiles.IndexOf(profiles.First(x => x.Guid == ItemGuid));
				profiles[index] = DataContractCopier.GetDeepCopy(ProfileInformation);
				device.OfflineData.OfflineData.ProfilesInfo = profiles.ToArray();
				db.Devices.Update(device);
				db.OfflineData.Update(device.OfflineData);
				db.SaveChanges();
			}
			// Sent only after SaveChanges returns, since any exception above skips it.
			this.messenger.Send(new DbDeviceChangedMessage(DeviceId, DeviceChangeType.Changed));
		}
	}
}
