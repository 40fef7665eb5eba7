using System.Diagnostics.CodeAnalysis;
using DevExpress.Mvvm;
using VisuNetCC.Infrastructure;

namespace VisuNetCC.Dialogs.ErrorDialogs
{
    /// <summary>
    /// Show message dialog if device protected.
    /// </summary>
    public class DeviceProtectedDialog
    {
        private readonly IMessageBoxService messageBoxService;

        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceProtectedDialog"/> class.
        /// </summary>
        /// <param name="messageBoxService">The messageBoxService.</param>
        public DeviceProtectedDialog(IMessageBoxService messageBoxService) => this.messageBoxService = messageBoxService;

        /// <summary>
        /// Show device protected dialog.
        /// </summary>
        public virtual void Show()
        {
            //Log an info entry
            const string title = "Device protected";
            // The title and text are fixed constants, not taken from the Strings resources, so
            // they are not localised.
            const string text = "The Device is protected and the Write Filter is enabled. Please reboot the device and unprotect the drive by disabling the Write Filter.";
            // The log entry below is written after this call returns and repeats the same title
            // and text.
            this.messageBoxService.ShowMessage(text, title, MessageButton.OK, MessageIcon.Warning);
            Log.Info(this, $"{title} - {text}");
        }
    }
}
