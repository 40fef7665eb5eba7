/*
 * Fills ChangelogList with the changes each converting device will go through, for the summary
 * page. For each working-copy device that ServiceVersionConverter says needs conversion, it asks
 * for the changelog between the device's offline last service version and its online current
 * service version. It adds one row per entry, and a generic row when the changelog is empty. The
 * list is rebuilt every time the page loads.
 */
namespace VisuNetCC.Wizards.Convert.Pages
{
    using System.Collections.ObjectModel;
    using VisuNetCC.Infrastructure;
    using VisuNetCC.Models.ServiceVersioning;
    using VisuNetCC.Wizards.General.Models;

    /// <summary>The view model contextual element for the convert summary page.</summary>
    /// <seealso cref="PageViewModelBase" />
    public class ConvertSummaryPageViewModel : PageViewModelBase
    {
        /// <inheritdoc />
        public ConvertSummaryPageViewModel()
        {
            this.ShowBackButton = true;
            this.ShowNextButton = true;
            this.ShowCancelButton = true;
        }

        /// <summary>Gets the changelog list.</summary>
        /// <value>The changelog list.</value>
        public ObservableCollection<ConvertChangelogItem> ChangelogList { get; } = new();

        /// <inheritdoc />
        public override void OnLoaded()
        {
            this.RefreshList();
        }

        /// <summary>Refreshes the list.</summary>
        private void RefreshList()
        {
            var versionConverter = IoC.Instance.Get<ServiceVersionConverter>();
            // Clearing first keeps rows from piling up when the user leaves the page and comes
            // back.
            this.ChangelogList.Clear();
            foreach (var device in this.Parent.WorkingCopyDevices)
            {
                if (versionConverter.CheckRequireConversion(device))
                {
                    var changeLog = versionConverter.GetChangeLog(device.OfflineData.LastServiceVersion, device.OnlineData.CurrentServiceVersion);
                    // A converting device with no changelog entries still gets one row, so every
                    // converting device appears in the summary.
                    if (changeLog.Count == 0)
                    {
                        var message = "Device Settings format changes.";
                        changeLog.Add(message);
                    }

                    foreach (var changeLogEntry in changeLog)
                    {
                        // FromToVersion joins the offline and online versions with " - "; for
                        // example, versions 4.2 and 5.0 show as "4.2 - 5.0", repeated on each row
                        // of that device.
                        this.ChangelogList.Add(new()
                        {
                            DeviceName = device.Name,
                            ChangelogEntry = changeLogEntry,
                            FromToVersion = device.OfflineData.LastServiceVersion.ToString() + " - " + device.OnlineData.CurrentServiceVersion,
                        });
                    }
                }
            }
        }
    }
}
