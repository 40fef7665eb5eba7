/*
 * Shows two sorted lists of device settings, those copied from the source device and those not
 * copied. Each list is read from a semicolon-separated resource string whenever the page loads.
 */
using System;
using System.Collections.ObjectModel;
using VisuNetCC.Properties;

namespace VisuNetCC.Wizards.CloneDevice.Pages
{
    public class CopiedSourceDeviceSettingsPageViewModel : PageViewModelBase
    {
        public ObservableCollection<string> DeviceSettingsCopied { get; } = new();

        public ObservableCollection<string> DeviceSettingsNotCopied { get; } = new();

        public CopiedSourceDeviceSettingsPageViewModel()
        {
            ShowBackButton = true;
            ShowNextButton = true;
            ShowCancelButton = true;
        }

        /// <summary>
        /// Clears first, so repeated loads replace entries instead of duplicating them. Array.Sort
        /// orders the split parts by the current culture's string comparison.
        /// </summary>
        public void FillDeviceSettingsCopied()
        {
            DeviceSettingsCopied.Clear();
            var list = Strings.Wizard_CloneDevice_CopiedSourceDeviceSettingsPageView_DeviceSettingsCopied.Split(';');
            Array.Sort(list);
            DevExpress.Mvvm.Native.LinqExtensions.ForEach(list, x => { DeviceSettingsCopied.Add(x); });
        }

        /// <summary>
        /// Same steps as FillDeviceSettingsCopied, using the resource string for settings that are
        /// not copied.
        /// </summary>
        public void FillDeviceSettingsNotCopied()
        {
            DeviceSettingsNotCopied.Clear();
            var list = Strings.Wizard_CloneDevice_CopiedSourceDeviceSettingsPageView_DeviceSettingsNotCopied.Split(';');
            Array.Sort(list);
            DevExpress.Mvvm.Native.LinqExtensions.ForEach(list, x => { DeviceSettingsNotCopied.Add(x); });
        }

        public override void OnLoaded()
        {
            FillDeviceSettingsCopied();
            FillDeviceSettingsNotCopied();
        }
    }
}
