/*
 * Declares the abstract contract for a system-settings view model: derived types implement
 * SaveData and an IsError flag.
 */
using DevExpress.Mvvm;

using VisuNetCC.CommunicationServices;
using VisuNetCC.Db.Messages;

namespace VisuNetCC.Views.SettingsDialogs
{
    /// <summary>
    /// ViewModel base for system settings
    /// </summary>
    public abstract class DeviceSystemSettingsBase : ViewModelBase
    {
        public abstract void SaveData();
        
        public abstract bool IsError { get; set; }
    }
}
