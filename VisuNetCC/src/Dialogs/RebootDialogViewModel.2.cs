/*
 * Carries a device name and its current write filter state for a reboot prompt. EnableWriteFilter
 * starts equal to that state and is the only value the user can change.
 */
using System.Windows;
using DevExpress.Mvvm;
using VisuNetCC.Dialogs;

namespace VisuNetCC.Dialogs
{
    public class RebootDialogViewModel : ViewModelBase
    {
        public RebootDialogViewModel(string deviceName, bool writeFilterStatus)
        {
            DeviceName = deviceName;
            WriteFilterStatus = writeFilterStatus;

            EnableWriteFilter = writeFilterStatus;
        }

        public string DeviceName { get; private set; }

        public bool WriteFilterStatus { get; private set; }

        public bool EnableWriteFilter { get; set; }
    }
}
