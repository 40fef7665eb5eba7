/*
 * Asks the device's service to open one profile and then requests an immediate refresh for that
 * device. The RmDeviceService is taken from the IoC locator by device id, and the usual license
 * checks can end the call first. The refresh message goes out only after OpenProfileAsync
 * completes without throwing.
 */
using System;
using DevExpress.Mvvm;
using System.Threading.Tasks;
using VisuNetCC.CommunicationServices;
using VisuNetCC.CommunicationServices.Monitoring;
using VisuNetCC.Infrastructure;
using VisuNetCC.Dialogs.ErrorDialogs;
using VisuNetCC.ProfileDialogs.Services;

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
            // The service is looked up before the license checks, so the lookup runs even when a
            // check then ends the call.
            RmDeviceService rmService = IoC.Instance.Get<RmDeviceServiceLocator>().GetInstance(deviceId);
            if (!licenseChecker.RmHasCCLicense(deviceId))
            {
                IoC.Instance.Get<InvalidLicenseDialog>().Show();
                return;
            }

            if (licenseChecker.RMHasDuplicatedLicense(deviceId))
            {
                IoC.Instance.Get<DuplicatedLicenseKeyDialog>().Show();
                return;
            }

            await rmService.OpenProfileAsync(profileId);

            messenger.Send(new RequestImmediateRefreshMessage(deviceId));
        }
    }
}
