/*
 * Shows the scan-devices dialog on the dialog service passed to Execute. It then hands either the
 * selected endpoints or all found endpoints, together with the UseHostName choice, to
 * AddDevicesCommand. Cancel, or any other way of closing, adds nothing.
 */
using System.Linq;
using DevExpress.Mvvm;
using VisuNetCC.Dialogs;
using VisuNetCC.Properties;

namespace VisuNetCC.Commands
{
    public class ScanDevicesCommand
    {
        private readonly AddDevicesCommand addDevicesCommand;

        public ScanDevicesCommand(AddDevicesCommand addDevicesCommand)
        {
            this.addDevicesCommand = addDevicesCommand;
        }

        public void Execute(IDialogService scanDevicesDialogService)
        {
            var vm = ScanDevicesViewModel.Create();
            // Enabled only while at least one endpoint is selected; the command body itself does
            // nothing.
            var onlyAddSelected = new UICommand
            {
                Caption = "Add Selected",
                IsDefault = false,
                IsCancel = false,
                Command = new DelegateCommand(() => { }, () => { return vm.SelectedEndPoints.Count > 0; }),
                Id = MessageResult.OK,
                Tag = MessageResult.OK
            };

            // Add All is the default button.
            var addAllCmd = new UICommand
            {
                Caption = "Add All",
                IsDefault = true,
                IsCancel = false,
                Id = MessageResult.OK,
                Tag = MessageResult.OK
            };

            var cancelCommand = new UICommand
            {
                Caption = Strings.DialogButton_Cancel,
                IsDefault = false,
                IsCancel = true,
                Id = MessageResult.Cancel,
                Tag = MessageResult.Cancel
            };

            // Both add buttons share Id and Tag OK, so the returned command is compared by
            // reference to tell them apart.
            var result =
                scanDevicesDialogService.ShowDialog(new[] { onlyAddSelected, addAllCmd, cancelCommand }, null, vm);
            if (result == onlyAddSelected)
            {
                // ToList copies the endpoints as they are when the dialog closes.
                var list = vm.SelectedEndPoints.ToList();
                addDevicesCommand.Execute(list, vm.UseHostName);
            }
            else if (result == addAllCmd)
            {
                var list = vm.EndPoints.ToList();
                addDevicesCommand.Execute(list, vm.UseHostName);
            }
        }
    }
}
