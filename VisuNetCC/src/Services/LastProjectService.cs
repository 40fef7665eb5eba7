/*
 * Reads and writes the last opened project path in the current user's registry. Each successful
 * write also adds the path to the recent category of the application's jump list, through the main
 * window's jump list service. Errors in either direction are logged and swallowed, and a failed
 * read gives an empty string.
 */
using System;
using DevExpress.Mvvm;
using Microsoft.Win32;
using VisuNetCC.Infrastructure;
using VisuNetCC.Infrastructure.Interfaces;
using VisuNetCC.Views.Main;

namespace VisuNetCC.Services
{
    public class LastProjectService : ILastProjectService
    {
        // registry key for VisuNet application
        private const string keyName = @"HKEY_CURRENT_USER\SOFTWARE\Dordevel+Quadalio\VisuNetCC6";

        // registry key for storing last project
        private const string lastProjectKey = "LastProject";

        public string GetLastProject()
        {
            try
            {
                // Registry.GetValue returns null when the key itself is missing, and the
                // empty-string default when only the value is missing. A stored value that is not
                // a string also becomes null through the as cast.
                return (Registry.GetValue(keyName, lastProjectKey, string.Empty)) as string;
            }
            catch (Exception ex)
            {
                Log.Error(this, "Could not get last project.", ex);
                return string.Empty;
            }
        }

        public void SetLastProject(string path)
        {
            try
            {
                Registry.SetValue(keyName, lastProjectKey, path);
                // The jump list is updated only after the registry write succeeds. An exception
                // from either step is logged here and never reaches the caller.
                UpdateJumpList(path);
            }
            catch (Exception ex)
            {
                Log.Error(this, "Could not set last project.", ex);
            }
        }

        public void Clear()
        {
            // An empty string is written rather than the value being deleted, so clearing runs the
            // same path, including the jump list update.
            SetLastProject(string.Empty);
        }

        private void UpdateJumpList(string path)
        {
            IApplicationJumpListService jumpListService = IoC.Instance.Get<MainWindow>().ApplicationJumpListService;
            jumpListService.ShowRecentCategory = true;
            jumpListService.AddToRecentCategory(path);
            jumpListService.Apply();
        }
    }
}
