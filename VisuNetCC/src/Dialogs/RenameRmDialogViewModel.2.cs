/*
 * Exposes one bindable new device name, stored and change-notified through the base class property
 * bag.
 */
using DevExpress.Mvvm;

namespace VisuNetCC.Dialogs
{
    class RenameRmDialogViewModel : ViewModelBase
    {

        public string NewDeviceName
        {
            get => GetProperty(() => NewDeviceName);
            set => SetProperty(() => NewDeviceName, value);
        }
    }
}
