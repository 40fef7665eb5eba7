/*
 * Asks the user for credentials for one device and stores them through
 * ICredentialExtractionService. The device's host and port are read first, and are used only for
 * the dialog title and the Host field. The dialog is built and shown inside the dispatcher call,
 * and its results are copied into locals there. Only an OK result writes the authentication mode,
 * user name and password back for the device.
 */
using System.Threading.Tasks;
using DevExpress.Mvvm;
using VisuNetCC.Db.Interfaces;
using VisuNetCC.Dialogs;
using VisuNetCC.Infrastructure;
using VisuNetCC.Infrastructure.DataTypes;
using VisuNetCC.Models.Interfaces;

namespace VisuNetCC.Commands
{
    internal class OpenEnterPasswordDialogCommand
    {
        private readonly IDialogService dialogService;
        private readonly IDbProvider dbProvider;

        public OpenEnterPasswordDialogCommand(IDialogService dialogService, IDbProvider dbProvider)
        {
            this.dialogService = dialogService;
            this.dbProvider = dbProvider;
        }

        public async Task ExecuteAsync(int deviceId)
        {
            var credentialExtractionService = IoC.Instance.Get<ICredentialExtractionService>();
            MessageResult response = MessageResult.Cancel;
            bool isShell6Device = false;
            string password = string.Empty;
            string userName = string.Empty;

            string hostName = string.Empty;
            int port = 0;
            // If no device has this id, the host stays empty and the port 0, so the title reads
            // ":0 - Enter Password".
            using (var db = dbProvider.GetDb())
            {
                var device = await db.Devices.FindAsync(deviceId);
                if (device != null)
                {
                    hostName = device.HostName;
                    port = device.Port;
                }
            }

            await IoC.Instance.Get<Infrastructure.Interfaces.IDispatcher>().InvokeAsync(() =>
            {
                var vm = EnterPasswordViewModel.Create();
                vm.Host = $"{hostName}:{port}";

                vm.IsShell6Device = credentialExtractionService.GetAuthenticationMechanism(deviceId) == AuthenticationModeEnum.WindowsAuthentication;
                vm.Shell5UserName = credentialExtractionService.GetDefaultShell5UserName();

                // When Windows authentication is already set for the device, its stored user name
                // is shown; otherwise the default Shell6 user name is shown.
                if (vm.IsShell6Device)
                {
                    vm.Shell6UserName = credentialExtractionService.GetUserName(deviceId);
                }
                else
                {
                    vm.Shell6UserName = credentialExtractionService.GetDefaultShell6UserName();

                }

                response = dialogService.ShowDialog(MessageButton.OKCancel, $"{hostName}:{port} - Enter Password", 
                    "EnterPasswordDialog", vm);

                // Read back after ShowDialog returns, because the view model exists only inside
                // this callback.
                isShell6Device = vm.IsShell6Device;
                password = vm.Password;
                userName = vm.UserName;
            });

            if (response == MessageResult.OK)
            {
                // IsShell6Device, as left in the dialog, picks WindowsAuthentication, and
                // otherwise BasicAuthentication is stored.
                credentialExtractionService.SetAuthenticationMechanism(deviceId, isShell6Device ? AuthenticationModeEnum.WindowsAuthentication : AuthenticationModeEnum.BasicAuthentication);
                credentialExtractionService.SetUserName(deviceId, userName);
                credentialExtractionService.SetPassword(deviceId, password);
            }
        }
    }
}
