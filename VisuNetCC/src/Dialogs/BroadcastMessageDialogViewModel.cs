namespace VisuNetCC.Dialogs
{
    using DevExpress.Mvvm;

    /// <summary>
    /// Holds the entered message text; each change is announced, so the OK button follows it.
    /// </summary>
    internal class BroadcastMessageDialogViewModel : ViewModelBase
    {
        public string Message
        {
            get { return this.GetProperty(() => this.Message); }
            set { this.SetProperty(() => this.Message, value); }
        }
    }
}
