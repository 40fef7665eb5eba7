using System.Windows;
using DevExpress.Mvvm;
using VisuNetCC.Infrastructure;
using VisuNetCC.Properties;

namespace VisuNetCC.Dialogs.ErrorDialogs
{
    /// <summary>
    /// Show message dialog if the RM Shell features are incompatible (most likely due to update).
    /// </summary>
    public class DownloadedRmShellInfoIsIncompatibleDialog
    {
        private readonly IMessageBoxService messageBoxService;

        /// <summary>
        /// Initializes a new instance of the <see cref="DownloadedRmShellInfoIsIncompatibleDialog"/> class.
        /// </summary>
        /// <param name="messageBoxService">The messageBoxService.</param>
        public DownloadedRmShellInfoIsIncompatibleDialog(IMessageBoxService messageBoxService) => this.messageBoxService = messageBoxService;

        /// <summary>
        /// Show incompatible Rm Shell dialog.
        /// </summary>
        public virtual void Show()
        {
            // Uses the WPF MessageBoxButton/MessageBoxImage overload instead of ShowMessage, and
            // shows an error icon where the other dialogs show a warning.
            this.messageBoxService.Show(
                Strings.IncompatibleDownloadedData_Text,
                Strings.IncompatibleDownloadedData_Caption,
                MessageBoxButton.OK,
                MessageBoxImage.Error);
            // Caption and text come from the Strings resources, so both the box and the log entry
            // use the current UI culture.
            Log.Info(this, $"{Strings.IncompatibleDownloadedData_Caption} - {Strings.IncompatibleDownloadedData_Text}");
        }
    }
}
