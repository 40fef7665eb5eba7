/*
 * Imports an SSL certificate for a device in two dialogs, after the same two license checks used
 * by the other device commands. The first dialog collects the certificate file through
 * ImportSslCertificateViewModel, and only an OK result, read from the returned command's Tag, lets
 * the command continue. That view model is then closed and handed to
 * UploadSslCertificateViewModel. The upload view model is shown in a second dialog with a single
 * button bound to its close command.
 */
using DevExpress.Mvvm;

using VisuNetCC.Db.Interfaces;
using VisuNetCC.Dialogs.ErrorDialogs;
using VisuNetCC.Infrastructure;
using VisuNetCC.Properties;
using VisuNetCC.ProfileDialogs.Services;
using VisuNetCC.Views.RMDevices.ActionDialogs;

namespace VisuNetCC.Commands.RMDevice
{
    public class ImportSslCertificateCommand
    {
        private readonly IDbProvider dbProvider;
        private readonly IDialogService dialogService;
        private readonly IMessageBoxService messageBoxService;
        private readonly LicenseChecker licenseChecker;

        public ImportSslCertificateCommand(
            IDbProvider dbProvider,
            IDialogService dialogService,
            IMessageBoxService messageBoxService,
            LicenseChecker licenseChecker)
        {
            this.dbProvider = dbProvider;
            this.dialogService = dialogService;
            this.messageBoxService = messageBoxService;
            this.licenseChecker = licenseChecker;
        }

        public void Execute(int deviceId)
        {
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

            ImportSslCertificateViewModel dataViewModel = GetDataViewModel(deviceId);

            // Import stays disabled until the view model holds a certificate file, and Tag carries
            // the MessageResult that the result check below reads back.
            var okButton = new UICommand
            {
                Caption = "Import",
                IsCancel = false,
                IsDefault = true,
                Id = MessageResult.OK,
                Tag = MessageResult.OK,
                Command = new DelegateCommand<System.ComponentModel.CancelEventArgs>(
                    (x) => { },
                    (x) => dataViewModel.CertificateFile != null),
            };

            var cancelButton = new UICommand
            {
                Id = MessageResult.Cancel,
                Tag = MessageResult.Cancel,
                Caption = Strings.DialogButton_Cancel,
                IsCancel = true,
                IsDefault = false,
            };

            UICommand dialogResult = dialogService.ShowDialog(
                dialogCommands: new UICommand[] { okButton, cancelButton },
                title: "Import SSL Certificate",
                viewModel: dataViewModel,
                documentType: nameof(Views.RMDevices.ActionDialogs.ImportSslCertificateDialog));

            // The Tag, not the Id, decides the outcome: a null result or a Tag that is not a
            // MessageResult is logged as unexpected and ends the command, and Cancel ends it too.
            if (dialogResult?.Tag is MessageResult messageBoxResult)
            {
                if (messageBoxResult != MessageResult.OK)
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

            // The import view model is closed before the upload dialog opens, and the same
            // instance is then passed to the upload view model.
            dataViewModel.CloseWindow();

            UploadSslCertificateViewModel uploadSslCertificateViewModel = GetUploadViewModel(deviceId, dataViewModel);

            var okButtonUploaded = new UICommand
            {
                Caption = Strings.DialogButton_Okay,
                IsDefault = true,
                Command = uploadSslCertificateViewModel.CloseWindowCommand,
                IsCancel = false,
            };

            // The upload dialog's return value is not read; its only button runs the upload view
            // model's CloseWindowCommand.
            dialogService.ShowDialog(
                dialogCommands: new UICommand[] { okButtonUploaded },
                title: "Upload SSL Certificate",
                viewModel: uploadSslCertificateViewModel,
                documentType: nameof(Views.RMDevices.ActionDialogs.UploadSslCertificateDialog));
        }

        /// <summary>
        /// Both factory methods are virtual, so a subclass can replace either view model.
        /// </summary>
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
