using DevExpress.Mvvm;
using VisuNetCC.Properties;
using VisuNetCC.Infrastructure;

namespace VisuNetCC.Dialogs.ErrorDialogs
{
    /// <summary>
    /// Show dialog message when license is invalid.
    /// </summary>
    public class InvalidLicenseDialog
    {
        private readonly IMessageBoxService messageBoxService;

        /// <summary>
        /// Initializes a new instance of the <see cref="InvalidLicenseDialog"/> class.
        /// </summary>
        /// <param name="messageBoxService">The messageBoxService.</param>
        public InvalidLicenseDialog(IMessageBoxService messageBoxService) => this.messageBoxService = messageBoxService;

        /// <summary>
        /// Show invalid license dialog.
        /// </summary>
        public virtual void Show()
        {
            // Title and message are read from the resources on each call, so they follow the
            // current UI culture.
            var title = Strings.InvalidLicenseDialog_Show_Title;
            var msg = Strings.InvalidLicenseDialog_Show_Message;
            this.messageBoxService.ShowMessage(msg, title, MessageButton.OK, MessageIcon.Warning);
            // The log entry repeats the same title and message as the box.
            Log.Info(this, $"{title} - {msg}");
        }
    }
}
