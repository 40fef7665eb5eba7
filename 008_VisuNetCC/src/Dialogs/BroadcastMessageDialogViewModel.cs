namespace VisuNetCC.Dialogs
{
    using DevExpress.Mvvm;

    /// <summary>
    /// Holds the entered message text and raises no change notifications.
    /// </summary>
    internal class BroadcastMessageDialogViewModel : ViewModelBase
    {
        public string Message { get; set; }
    }
}
