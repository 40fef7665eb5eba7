/*
 * Asks whether a device certificate that failed validation may be accepted, and records the answer
 * on the device row. Execute builds the view model from the certificate, the device id and the
 * three error flags, then shows the dialog through the dispatcher. The choice is captured in a
 * local variable. After the dispatcher call two independent outcomes are saved: the
 * never-show-again flag and, when allowed, the certificate thumbprint. The method returns true
 * only when Allow was chosen.
 */
using System.Linq;
using System.Security.Cryptography.X509Certificates;

using DevExpress.Mvvm;

using VisuNetCC.Db.Interfaces;
using VisuNetCC.Db.Messages;
using VisuNetCC.Dialogs;
using VisuNetCC.Infrastructure;
using VisuNetCC.Infrastructure.DataTypes;
using VisuNetCC.Infrastructure.Interfaces;
using VisuNetCC.Properties;

namespace VisuNetCC.Commands
{
    public class CheckAndAllowCertificateCommand : ICheckAndAllowCertificateCommand
    {
        private readonly IDialogService dialogService;
        private readonly IDispatcher dispatcherService;
        private readonly IDbProvider dbProvider;
        private readonly IMessenger messenger;

        public CheckAndAllowCertificateCommand(IDialogService dialogService, IDispatcher dispatcherService, IDbProvider dbProvider, IMessenger messenger)
        {
            this.dialogService = dialogService;
            this.dispatcherService = dispatcherService;
            this.dbProvider = dbProvider;
            this.messenger = messenger;
        }

        public bool Execute(X509Certificate2 certificate, int deviceId, bool hasChainTrustError, bool hasNameMismatch, bool hasValidTimeError)
        {
            var vm = GetViewModel(certificate, deviceId, hasChainTrustError, hasNameMismatch, hasValidTimeError);
            var allowCertificate = false;

            // allowCertificate is written inside this callback and read after Invoke returns, so
            // the result depends on the callback having run by then.
            dispatcherService.Invoke(() =>
            {
                var yesCommand = new UICommand
                {
                    Id = MessageResult.OK,
                    Caption = Strings.DialogButton_Allow,
                    IsDefault = true
                };
                var noCommand = new UICommand
                {
                    Id = MessageResult.Cancel,
                    Caption = Strings.DialogButton_Cancel,
                    IsCancel = true
                };
                // The result is read from Id because these two commands set no Tag.
                var uiCommand = dialogService.ShowDialog(new[] { yesCommand, noCommand }, Strings.CheckAndAllowCertificateDialog_Title, "CheckAndAllowCertificateDialogView", vm);

                // A null result counts as a refusal.
                if (uiCommand == null)
                {
                    allowCertificate = false;
                    return;
                }

                // Only the Allow command, whose Id is OK, yields true; Cancel or any other Id
                // yields false.
                allowCertificate = uiCommand?.Id is MessageResult.OK;
            });
            
            // The flag is read from the view model after the dialog and saved whether or not Allow
            // was chosen.
            if (vm.NeverShowDialogAgain)
            {
                Log.Debug(this, $"Update Device {deviceId} to never show the certificate dialog again.");
                using (var db = dbProvider.GetDb())
                {
                    // First throws when no device has deviceId; there is no catch here, so the
                    // exception reaches the caller.
                    var device = db.Devices.First(x => x.Id == deviceId);
                    device.NeverShowCertificateWarningAgain = true;
                    db.Devices.Update(device);
                    db.SaveChanges();
                }
                messenger.Send(new DbDeviceChangedMessage(deviceId, DeviceChangeType.Changed));
            }

            if (allowCertificate)
            {
                Log.Debug(this, $"Update Device {deviceId} to allow a specific certificate with errors.");
                using (var db = dbProvider.GetDb())
                {
                    var device = db.Devices.First(x => x.Id == deviceId);
                    // Replaces any thumbprint stored earlier for this device with the one from
                    // this certificate.
                    device.CertificateThumbprint = certificate.Thumbprint;
                    db.Devices.Update(device);
                    db.SaveChanges();
                }
                // Each change is saved in its own context and sends its own message, so two
                // Changed messages go out when both options apply.
                messenger.Send(new DbDeviceChangedMessage(deviceId, DeviceChangeType.Changed));
            }

            return allowCertificate;
        }

        /// <summary>
        /// Virtual so a subclass can supply the view model; all five arguments are passed on
        /// unchanged.
        /// </summary>
        public virtual CheckAndAllowCertificateDialogViewModel GetViewModel(X509Certificate2 certificate, int deviceId, bool hasChainTrustError, bool hasNameMismatch, bool hasValidTimeError)
        {
            return new CheckAndAllowCertificateDialogViewModel(certificate, deviceId, hasChainTrustError, hasNameMismatch, hasValidTimeError);
        }
    }
}
