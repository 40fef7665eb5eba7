using DevExpress.Mvvm;
using VisuNetCC.Infrastructure;

namespace VisuNetCC.Dialogs.ErrorDialogs
{
    /// <summary>
    /// Show message dialog about incompatible RM Shell version.
    /// </summary>
    public class IncompatibleServiceVersionDialog
    {
        private readonly IMessageBoxService messageBoxService;

        /// <summary>
        /// Initializes a new instance of the <see cref="IncompatibleServiceVersionDialog"/> class.
        /// </summary>
        /// <param name="messageBoxService">The messageBoxService.</param>
        public IncompatibleServiceVersionDialog(IMessageBoxService messageBoxService) => this.messageBoxService = messageBoxService;

        /// <summary>
        /// Show incompatible RM Shell version dialog.
        /// </summary>
        public virtual void Show()
        {
            //Log an info entry
            const string title = "Incompatible RM Shell Version";
            // Both parts are constants, so the concatenation is done at compile time and text
            // stays a const.
            const string text = "Incompatible RM Shell version detected. Some functionality may be degraded or disabled." +
                        "\n\nPlease update VisuNet CC to the latest version.";
            // Shown as a warning, not an error: the text says the program keeps running with
            // reduced functionality.
            this.messageBoxService.ShowMessage(text, title, MessageButton.OK, MessageIcon.Warning);
            Log.Info(this, $"{title} - {text}");
        }
    }
}
