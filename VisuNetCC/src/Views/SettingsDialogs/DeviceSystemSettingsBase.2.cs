/*
 * Declares the abstract base for device settings view models, which must save their data and
 * report errors.
 */
using DevExpress.Mvvm;

namespace VisuNetCC.Views.SettingsDialogs
{
    public abstract class DeviceSystemSettingsBase : ViewModelBase
    {
        public abstract void SaveData();
        public abstract bool IsError { get; set; }
    }
}
