/*
 * Shows a modal error box saying the device is write-protected and its Write Filter must be
 * disabled after a reboot, then logs the same title and description. The message box service is
 * injected, and Show is virtual, so both can be replaced.
 */
using DevExpress.Mvvm;
using VisuNetCC.Infrastructure;

namespace VisuNetCC.Dialogs.ErrorDialogs
{
    public class DeviceProtectedDialog
    {
        private readonly IMessageBoxService messageBoxService;

        public DeviceProtectedDialog(IMessageBoxService messageBoxService)
        {
            this.messageBoxService = messageBoxService;
        }

        public virtual void Show()
        {
            var title = "Device protected";
            var description = "The Device is protected and the Write Filter is enabled. Please reboot the device and unprotect the drive by disabling the Write Filter.";
            this.messageBoxService.ShowMessage(description,
                title,
                MessageButton.OK, MessageIcon.Error);
            Log.Info(this, title + " - " + description);
        }
    }
}
