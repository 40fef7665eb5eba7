/*
 * Shows two alphabetised lists of setting names, one for settings that are copied and one for
 * settings that are not. Both come from semicolon-separated resource strings and are refilled on
 * every load.
 */
using DevExpress.Mvvm;
using DevExpress.Mvvm.Native;
using System.Collections.ObjectModel;
using VisuNetCC.Properties;

namespace VisuNetCC.Wizards.CloneDevice.Pages
{
  public class CopiedSourceDeviceSettingsPageViewModel : PageViewModelBase
  {
    public ObservableCollection<string> DeviceSettingsCopied { get; } = new ObservableCollection<string>();
    public ObservableCollection<string> DeviceSettingsNotCopied { get; } = new ObservableCollection<string>();

    public CopiedSourceDeviceSettingsPageViewModel()
    {
      ShowBackButton = true;
      ShowNextButton = true;
      ShowCancelButton = true;
    }

    public void FillDeviceSettingsCopied()
    {
      DeviceSettingsCopied.Clear();
      // Each part between ';' becomes one entry, so a trailing ';' adds an empty entry. Array.Sort
      // then orders the entries, so "b;a" becomes ["a", "b"].
      var list = Strings.Wizard_CloneDevice_CopiedSourceDeviceSettingsPageView_DeviceSettingsCopied.Split(';');
      System.Array.Sort(list);
      list.ForEach(x => DeviceSettingsCopied.Add(x));
    }

    public void FillDeviceSettingsNotCopied()
    {
      // Clearing first keeps a repeated load from duplicating entries.
      DeviceSettingsNotCopied.Clear();
      var list = Strings.Wizard_CloneDevice_CopiedSourceDeviceSettingsPageView_DeviceSettingsNotCopied.Split(';');
      System.Array.Sort(list);
      list.ForEach(x => DeviceSettingsNotCopied.Add(x));
    }

    public override void OnLoaded()
    {
      FillDeviceSettingsCopied();
      FillDeviceSettingsNotCopied();
    }

  }
}
