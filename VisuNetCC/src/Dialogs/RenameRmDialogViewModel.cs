/*
 * Holds the new device name for the rename dialog, stored through the base class's
 * expression-based property helpers.
 */
using System.Linq.Expressions;

namespace VisuNetCC.Dialogs
{
    using DevExpress.Mvvm;
    internal class RenameRmDialogViewModel : ViewModelBase
    {
        public string NewDeviceName
        {
            get { return GetProperty(() => NewDeviceName); }
            set { SetProperty(() => NewDeviceName, value); }
        }
    }
}
