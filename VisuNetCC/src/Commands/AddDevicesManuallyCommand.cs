/*
 * Shows a modal "Add Devices" dialog bound to a new AddDevicesManuallyViewModel and, only when the
 * user confirms with OK, passes its device list to the injected AddDevicesCommand with true as the
 * second argument.
 */
using System.Linq;
using DevExpress.Mvvm;
using VisuNetCC.Dialogs;
using VisuNetCC.Infrastructure.Extensions;

namespace VisuNetCC.Commands
{
    public class AddDevicesManuallyCommand
    {
        private readonly AddDevicesCommand addDevicesCommand;

        public AddDevicesManuallyCommand(AddDevicesCommand addDevicesCommand)
        {
            this.addDevicesCommand = addDevicesCommand;
        }

        public void Execute(IDialogService dialogService)
        {
            var result = AddDevicesManuallyViewModel.Create();

            var dlgResult = dialogService.ShowDialog(MessageButton.OKCancel, "Add Devices", "AddDevicesManuallyDialog",
                result);
            // Cancel adds nothing; ToList hands over a separate list rather than the view model's
            // own collection.
            if (dlgResult == MessageResult.OK)
                addDevicesCommand.Execute(result.DevicesList.ToList(), true);
        }
    }
}
