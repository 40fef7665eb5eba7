using DevExpress.Mvvm;
using VisuNetCC.Infrastructure;

namespace VisuNetCC.Dialogs.ErrorDialogs
{
    /// <summary>
    /// Show a dialog to the user when a duplicated license key is detected.
    /// </summary>
    public class DuplicatedLicenseKeyDialog
    {
        private readonly IMessageBoxService messageBoxService;

        /// <summary>
        /// Initializes a new instance of the <see cref="DuplicatedLicenseKeyDialog"/> class.
        /// </summary>
        /// <param name="messageBoxService">The messageBoxService.</param>
        public DuplicatedLicenseKeyDialog(IMessageBoxService messageBoxService) => this.messageBoxService = messageBoxService;

        /// <summary>
        /// Show duplicated license key dialog.
        /// </summary>
        public virtual void Show()
        {
            const string title = "Duplicated license key detected.";
            // The double newline separates the summary from the pointer to the License Manager.
            const string text = "Duplicated license key detected.  Some functionality may be degraded or disabled.\n\nPlease see the License Manager for more information.";
            // OK only and nothing is returned, so the caller cannot tell how the user responded.
            this.messageBoxService.ShowMessage(text, title, MessageButton.OK, MessageIcon.Warning);
            // The log entry repeats the same title and text as the box.
            Log.Info(this, $"{title} - {text}");
        }
    }
}
