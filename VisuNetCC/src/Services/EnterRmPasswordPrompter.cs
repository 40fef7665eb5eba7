/*
 * Asks the user for a device's credentials and stores them for that device. It reads the device's
 * name and port from the database, shows the EnterPasswordDialog on the UI thread and copies the
 * entered values out of the view model. The authentication mode, user name and password reach the
 * credential extraction service only when the user confirms with OK.
 */
using System;
using System.Threading.Tasks;
using DevExpress.Mvvm;
using VisuNetCC.CommunicationServices;
using VisuNetCC.Db.Interfaces;
using VisuNetCC.Dialogs;
using VisuNetCC.Infrastructure;
using VisuNetCC.Infrastructure.DataTypes;
using VisuNetCC.Models.Interfaces;

namespace VisuNetCC.Services {
    public class EnterRmPasswordPrompter: IEnterRmPasswordPrompter {
        private readonly IDialogService dialogService;

        public EnterRmPasswordPrompter(IDialogService dialogService) {
            this.dialogService = dialogService;
        }

        public async Task<bool> PromptUserToEnterPasswordAsync(int deviceId) {
            var credentialExtractionService = IoC.Instance.Get<ICredentialExtractionService>();
            var dbProvider = IoC.Instance.Get<IDbProvider>();

            // Cancel is the default, so anything but an explicit OK leaves credentials untouched
            // and returns false.
            MessageResult response = MessageResult.Cancel;
            bool isShell6Device = false;
            string password = string.Empty;
            string userName = string.Empty;

            // get device name and port
            string hostName = string.Empty;
            int port = 0;

            using (var db = dbProvider.GetDb()) {
                // deviceId must name an existing device, since Find returns null otherwise.
                var device = db.Devices.Find(deviceId);
                hostName = device.Name;
                port = device.Port;
            }

            // The dialog runs on the UI thread. The locals are assigned inside the lambda and read
            // after the await, once the dialog has closed.
            await System.Windows.Application.Current.Dispatcher.InvokeAsync(
              () => {
                  var viewModel = EnterPasswordViewModel.Create();

                  viewModel.Host = $"{hostName}:{port}";

                  // Shell 5 mode is preset with its default user name. IsShell6Device is read back
                  // afterwards, so the value the view model holds when the dialog closes decides
                  // the mode.
                  viewModel.IsShell6Device = false;
                  viewModel.Shell5UserName = credentialExtractionService.GetDefaultShell5UserName();
                  viewModel.Shell6UserName = string.Empty;

                  response = dialogService.ShowDialog(
                            dialogButtons: MessageButton.OKCancel,
                            title: $"{hostName}:{port} - Enter Password",
                            documentType: "EnterPasswordDialog",
                            viewModel: viewModel);

                  isShell6Device = viewModel.IsShell6Device;
                  password = viewModel.Password;
                  userName = viewModel.UserName;
              }
            );

            if (response == MessageResult.OK) {
                // Shell 6 devices use Windows authentication; all others use basic authentication.
                credentialExtractionService.SetAuthenticationMechanism(deviceId, isShell6Device ? AuthenticationModeEnum.WindowsAuthentication : AuthenticationModeEnum.BasicAuthentication);
                credentialExtractionService.SetUserName(deviceId, userName);
                credentialExtractionService.SetPassword(deviceId, password);
                return true;
            }

            return false;
        }
    }
}
