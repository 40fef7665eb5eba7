/*
 * Opens a session shadowing window for one device and reuses an existing window for the same host.
 * Execute checks the device licenses using the injected dialogs and loads the device with its
 * online data. It requires desktop sharing to be enabled before it calls StartSessionShadowing.
 * That method keys each document by host name and builds a SessionShadowingDialogViewModel and its
 * view only for a new host. It hands the view's VNC client control to the view model, then
 * maximizes and shows the window.
 */
using System;
using System.Linq;
using System.Windows;
using DevExpress.Mvvm;
using DevExpress.Xpf.Core;
using VisuNetCC.Db.Interfaces;
using VisuNetCC.Dialogs.ErrorDialogs;
using VisuNetCC.Infrastructure;
using VisuNetCC.Properties;
using VisuNetCC.ProfileDialogs.Services;
using VisuNetCC.Views.Shadowing;
using Microsoft.EntityFrameworkCore;

namespace VisuNetCC.Commands.RMDevice
{
    public class SessionShadowingCommand
    {
        private readonly IDbProvider dbProvider;
        private readonly IMessageBoxService messageBoxService;
        private readonly LicenseChecker licenseChecker;
        private readonly InvalidLicenseDialog invalidLicenseDialog;
        private readonly DuplicatedLicenseKeyDialog duplicatedLicenseKeyDialog;

        public SessionShadowingCommand(LicenseChecker licenseChecker, IDbProvider dbProvider, IMessageBoxService messageBoxService, InvalidLicenseDialog invalidLicenseDialog, DuplicatedLicenseKeyDialog duplicatedLicenseKeyDialog)
        {
            this.dbProvider = dbProvider;
            this.messageBoxService = messageBoxService;
            this.licenseChecker = licenseChecker;
            this.invalidLicenseDialog = invalidLicenseDialog;
            this.duplicatedLicenseKeyDialog = duplicatedLicenseKeyDialog;
        }

        /// <summary>
        /// A failure is logged and rethrown to the caller, whereas PasteProfileCommand only logs
        /// it.
        /// </summary>
        public void Execute(int deviceId, IDocumentManagerService windowDocumentService)
        {
            try
            {
                // Checks to start the session shadowing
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

                Db.Models.DeviceModel device;
                string hostName;

                using (Db.Db db = dbProvider.GetDb())
                {
                    // Only the online data is included, and the desktop sharing check reads it
                    // after the context has been disposed.
                    device = db.Devices.Include(x => x.OnlineData).First(x => x.Id == deviceId);
                }
                hostName = device.HostName;

                // Check if desktop sharing is enabled on the device
                if (!device.OnlineData.OnlineData.DesktopSharingEnabled)
                {
                    ShowCantStartSessionShadowingDialog();
                    return;
                }

                // Everything is Ok, start the Session Shadowing
                StartSessionShadowing(deviceId, hostName, windowDocumentService);
            }
            catch (Exception exception)
            {
                Log.Error(this, "Could not start Session Shadowing", exception);
                throw;
            }

        }

        private void ShowCantStartSessionShadowingDialog()
        {
            string text = "Cannot start session shadowing because desktop sharing is not enabled on the device.";
            string title = "Cannot start session shadowing.";
            messageBoxService.ShowMessage(text, title, MessageButton.OK, MessageIcon.Error);
        }

        /// <summary>
        /// Protected and virtual, so a subclass can replace how the window is opened. hostName
        /// doubles as the document id, so a second call for the same host brings back the same
        /// window instead of creating another.
        /// </summary>
        protected virtual void StartSessionShadowing(int deviceId, string hostName, IDocumentManagerService windowDocumentService)
        {
            var existing = windowDocumentService.FindDocumentById(hostName);
            if (existing == null)
            {
                var vm = SessionShadowingDialogViewModel.Create(deviceId);
                existing = windowDocumentService.CreateDocument(nameof(SessionShadowingDialogView), vm);
                existing.Title = hostName.ToUpper();
                existing.Id = hostName;
                var view = (SessionShadowingDialogView)((WindowedDocumentUIService.WindowDocument)existing).Window.RealWindow.Content;
                // The view model receives the view's VNC client control only after CreateDocument
                // has built the window that holds it.
                vm.VncClient = view.vncClient;
            }
            ((WindowedDocumentUIService.WindowDocument)existing).Window.RealWindow.WindowState = WindowState.Maximized;
            // This step is reached for new and reused documents alike, so a window that is already
            // open is maximized again before being shown.
            existing.Show();
        }
    }
}
