/*
 * Opens a session shadowing window for a device. After the license checks it loads the device with
 * its online data and shows an error box when desktop sharing is off. Otherwise it opens or reuses
 * a maximized window keyed by host name, wiring the view's VNC client into a newly created view
 * model. Exceptions are logged and then rethrown to the caller.
 */
using System;
using System.Linq;
using System.Windows;
using DevExpress.Mvvm;
using static DevExpress.Xpf.Core.WindowedDocumentUIService;
using Microsoft.EntityFrameworkCore;
using VisuNetCC.Db.Interfaces;
using VisuNetCC.Dialogs.ErrorDialogs;
using VisuNetCC.Infrastructure;
using VisuNetCC.ProfileDialogs.Services;
using VisuNetCC.Views;
using VisuNetCC.Views.Shadowing;

namespace VisuNetCC.Commands.RMDevice
{
    public class SessionShadowingCommand
    {
        private readonly IDbProvider dbProvider;
        private readonly IMessageBoxService messageBoxService;
        private readonly LicenseChecker licenseChecker;
        /// <summary>
        /// The license dialogs are injected through the constructor instead of being resolved from
        /// the IoC container at call time.
        /// </summary>
        private readonly InvalidLicenseDialog invalidLicenseDialog;
        private readonly DuplicatedLicenseKeyDialog duplicatedLicenseKeyDialog;

        public SessionShadowingCommand(LicenseChecker licenseChecker, IDbProvider dbProvider, IMessageBoxService messageBoxService, InvalidLicenseDialog invalidLicenseDialog,
            DuplicatedLicenseKeyDialog duplicatedLicenseKeyDialog)
        {
            this.dbProvider = dbProvider;
            this.messageBoxService = messageBoxService;
            this.licenseChecker = licenseChecker;
            this.invalidLicenseDialog = invalidLicenseDialog;
            this.duplicatedLicenseKeyDialog = duplicatedLicenseKeyDialog;
        }

        public void Execute(int deviceId, IDocumentManagerService windowDocumentService)
        {
            try
            {
                // CHECK: new Profile Licensing - requires CC License
                if (!licenseChecker.RmHasCCLicense(deviceId))
                {
                    invalidLicenseDialog.Show();
                    return;
                }

                if (licenseChecker.RMHasDuplicatedLicense(deviceId))
                {
                    duplicatedLicenseKeyDialog.Show();
                    return;
                }

                Db.Models.DeviceModel selectedDevice;
                string hostName;
                using (var pDb = dbProvider.GetDb())
                {
                    // OnlineData is loaded with Include, so it stays readable after the context is
                    // disposed. A null anywhere in the chain read below throws, and the exception
                    // is logged and rethrown.
                    selectedDevice = pDb.Devices.Include(x => x.OnlineData).First(x => x.Id == deviceId);
                }
                hostName = selectedDevice.HostName;

                if (!selectedDevice.OnlineData.OnlineData.DesktopSharingEnabled)
                {
                    ShowCantStartSessionShadowingDialog();
                    return;
                }

                StartSessionShadowing(deviceId, hostName, windowDocumentService);
            }
            catch (Exception ex)
            {
                Log.Error(this, "Could not start Session Shadowing", ex);
                // Rethrowing after logging leaves the handling to the caller.
                throw;
            }
        }

        private void ShowCantStartSessionShadowingDialog()
        {
            var message = "Cannot start session shadowing because desktop sharing is not enabled on the device.";
            var caption = "Cannot start session shadowing.";
            messageBoxService.ShowMessage(message, caption, MessageButton.OK, MessageIcon.Error);
        }

        /// <summary>
        /// Virtual, so a subclass can replace how the window is opened. The casts to WindowDocument
        /// require the document service to produce windowed documents; any other document type
        /// throws an InvalidCastException.
        /// </summary>
        protected virtual void StartSessionShadowing(int deviceId, string hostName, IDocumentManagerService windowDocumentService)
        {
            // Make sure we don't open multiple windows for one deviceController
            var dialog = windowDocumentService.FindDocumentById(hostName);
            // FindDocumentById looks up by host name, which is the Id given to the new document.
            if (dialog == null)
            {
                var vm = SessionShadowingDialogViewModel.Create(deviceId);
                dialog = windowDocumentService.CreateDocument("SessionShadowingDialogView", vm);
                // Setting Id to the host name lets FindDocumentById find this window on the next
                // call. A second request for the same host then brings back this window instead of
                // opening another.
                dialog.Title = hostName.ToUpper();
                dialog.Id = hostName;

                // The VNC control lives in the view, so it is taken from the window's content and
                // handed to the view model once, when the document is created.
                var view = (SessionShadowingDialogView)((WindowDocument)dialog).Window.RealWindow.Content;
                vm.VncClient = view.vncClient;
            }

            ((WindowDocument)dialog).Window.RealWindow.WindowState = WindowState.Maximized;
            // Existing and new windows are both maximized before they are shown.
            dialog.Show();
        }
    }
}
