/*
 * Carries the device name and write filter status into the reboot dialog; EnableWriteFilter starts
 * equal to that status and the view may change it.
 */
using DevExpress.Mvvm;

namespace VisuNetCC.Dialogs
{
    public class RebootDialogViewModel : ViewModelBase
    {
        public RebootDialogViewModel(string deviceName, bool writeFilterStatus)
        {
            this.DeviceName = deviceName;
            this.WriteFilterStatus = writeFilterStatus;
            this.EnableWriteFilter = writeFilterStatus;
        }

        public string DeviceName { get; private set; }
        public bool WriteFilterStatus { get; private set; }
        public bool EnableWriteFilter { get; set; }
    }
}
