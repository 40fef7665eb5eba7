/*
 * Checks the device's licenses, then shows an import dialog in which the user picks a certificate
 * file. Once the user confirms with Import, a second dialog uploads that certificate, and its view
 * model is built from the import view model. Any license failure, or any dialog result other than
 * OK, ends the flow before the upload step. Both view models come from virtual factory methods, so
 * a subclass can replace them.
 */
using System.Windows;
using DevExpress.Mvvm;
using VisuNetCC.Db.Interfaces;
using VisuNetCC.Dialogs.ErrorDialogs;
using VisuNetCC.Infrastructure;
using VisuNetCC.ProfileDialogs.Services;
using VisuNetCC.Views.RMDevices.ActionDialogs;
using VisuNetCC.Properties;

namespace VisuNetCC.Commands.RMDevice
{
    public class ImportSslCertificateCommand
    {
        private readonly IDbProvider dbProvider;
        private readonly IDialogService dialogService;
        private readonly IMessageBoxService messageBoxService;
        private readonly LicenseChecker licenseChecker;

        public ImportSslCertificateCommand(IDbProvider dbProvider, IDialogService dialogService, IMessageBoxService messageBoxService, LicenseChecker licenseChecker)
        {
            this.dbProvider = dbProvider;
            this.dialogService = dialogService;
            this.messageBoxService = messageBoxService;
            this.licenseChecker = licenseChecker;
        }

        public void Execute(int deviceId)
        {
            // A missing console license shows the invalid-license dialog and stops. A duplicated
            // license key is checked second and has its own dialog.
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

            var importSslViewModel = GetDataViewModel(deviceId);
            var okCommand = new UICommand() { Caption="Import" , IsCancel = false, IsDefault = true, Id = MessageBoxResult.OK, Tag = MessageBoxResult.OK};
            // The OK button does nothing itself. Its can-execute test keeps Import disabled until
            // the view model has a certificate file, so the dialog can only close with OK once a
            // file is chosen.
            okCommand.Command = new DelegateCommand<System.ComponentModel.CancelEventArgs>(x => { }, (x) => importSslViewModel.CertificateFile != null);
            var cancelCommand = new UICommand() { Id = MessageBoxResult.Cancel, Tag = MessageBoxResult.Cancel,  Caption = Strings.DialogButton_Cancel, IsCancel = true, IsDefault = false};
            var result = dialogService.ShowDialog(new[] { okCommand,  cancelCommand }, "Import SSL Certificate", "ImportSslCertificateDialog", importSslViewModel);

            // The result's Tag holds the MessageBoxResult set on the buttons. Cancel logs a
            // cancel. A null result, or a Tag of another type, is logged as unexpected. Both cases
            // return before any upload.
            if(result?.Tag is MessageBoxResult messageboxResult)
            {
                if (messageboxResult != MessageBoxResult.OK)
                {
                    Log.Debug(this, "Import Certificate canceled!");
                    return;
                }
            }
            else
            {
                Log.Debug(this, "Unexpected Dialog result.");
                return;
            }

            importSslViewModel.CloseWindow();

            // The upload view model is created from the confirmed import view model, and its
            // single OK button is bound to that view model's own close command.
            var uploadSslViewModel = GetUploadViewModel(deviceId, importSslViewModel);
            var okUploadCommand = new UICommand() { Caption = Strings.DialogButton_Okay, IsDefault = true, Command = uploadSslViewModel.CloseWindowCommand, IsCancel = false };
            dialogService.ShowDialog(new[] { okUploadCommand}, "Upload SSL Certificate", "UploadSslCertificateDialog", uploadSslViewModel);
        }

        public virtual UploadSslCertificateViewModel GetUploadViewModel(int deviceId, ImportSslCertificateViewModel importSslCertificateViewModel)
        {
            return UploadSslCertificateViewModel.Create(deviceId, importSslCertificateViewModel);
        }

        public virtual ImportSslCertificateViewModel GetDataViewModel(int deviceId)
        {
            return ImportSslCertificateViewModel.Create(deviceId);
        }
    }
}
