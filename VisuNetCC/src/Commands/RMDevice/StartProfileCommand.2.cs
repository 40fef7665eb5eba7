/*
 * Asks a remote device's service to open a profile, but only after two license checks on that
 * device pass. A missing license or a duplicated license key each shows its own error dialog and
 * stops the command. After the open request completes, a refresh request for the device is sent on
 * the messenger.
 */
using System.Threading.Tasks;

using DevExpress.Mvvm;

using VisuNetCC.CommunicationServices;
using VisuNetCC.CommunicationServices.Monitoring;
using VisuNetCC.Db.Interfaces;
using VisuNetCC.Infrastructure;
using VisuNetCC.Properties;
using VisuNetCC.ProfileDialogs.Services;
using VisuNetCC.Views.RMDevices.ActionDialogs;

namespace VisuNetCC.Commands.RMDevice
{
    public class StartProfileCommand
    {
        private readonly LicenseChecker licenseChecker;
        private readonly IMessenger messenger;

        public StartProfileCommand(LicenseChecker licenseChecker, IMessenger messenger)
        {
            this.licenseChecker = licenseChecker;
            this.messenger = messenger;
        }

        public async Task Execute(int deviceId, string profileId)
        {
            // The client is resolved before the license checks, so it is obtained even when a
            // check then stops the command.
            RmDeviceService serviceClient = IoC.Instance.Get<RmDeviceServiceLocator>().GetInstance(
                deviceId);

            if (!licenseChecker.RmHasCCLicense(deviceId))
            {
                IoC.Instance.Get<Dialogs.ErrorDialogs.InvalidLicenseDialog>().Show();
                return;
            }

            if (licenseChecker.RMHasDuplicatedLicense(deviceId))
            {
                IoC.Instance.Get<Dialogs.ErrorDialogs.DuplicatedLicenseKeyDialog>().Show();
                return;
            }

            await serviceClient.OpenProfileAsync(profileId);

            // Request an immediate refresh so the client does not need another monitoring cycle to update
            messenger.Send(new RequestImmediateRefreshMessage(deviceId));
        }
    }
}
