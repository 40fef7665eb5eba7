/*
 * Runs the update page. CheckForUpdatesAsync asks the app-store service for updates to the running
 * version, sorts them newest first and sets NewestUpdate. InstallUpdateAsync and OpenWebpage read
 * NewestUpdate, so a check has to come first. InstallUpdateAsync downloads the archive into a
 * chosen folder, unpacks it and offers to run the single .msi it finds. Both async methods set a
 * running flag and report errors from the service calls through error-message properties. The
 * design-time class supplies fixed sample data for the designer.
 */
using DevExpress.Mvvm;
using DevExpress.Mvvm.DataAnnotations;
using DevExpress.Mvvm.POCO;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using VisuNetCC.Infrastructure;
using VisuNetCC.Infrastructure.DataTypes;
using VisuNetCC.Infrastructure.Helper;
using VisuNetCC.Infrastructure.Interfaces;

namespace VisuNetCC.Views.Main
{
	[POCOViewModel]
	public class MainUpdateViewModel : ViewModelBase
	{
		private readonly IAppStoreService appStoreService;
		/// <summary>
		/// The dialog and message-box services are looked up from the view's registered services on
		/// each access.
		/// </summary>
		protected IFolderBrowserDialogService FolderBrowserDialogService => GetService<IFolderBrowserDialogService>();
		protected IMessageBoxService MessageBoxService => GetService<IMessageBoxService>();
		public virtual VisuNetCCUpdate NewestUpdate { get; protected set; }
		public virtual ObservableCollection<VisuNetCCUpdate> Updates { get; protected set; }
		public virtual string FolderBrowserDialogServiceDescription { get; protected set; }
		public virtual bool CheckForUpdateRunning { get; protected set; }
		public virtual bool UpdateDownloadRunning { get; protected set; }
		public virtual int DownloadPercentageValue { get; protected set; }
		public virtual string DownloadSize { get; protected set; }
		public virtual string ErrorMessageInstallUpdate { get; protected set; }
		public virtual string ErrorMessageCheckForUpdate { get; protected set; }
		public virtual string NoUpdateFoundMessage { get; protected set; }

		/// <summary>
		/// The version is computed again on each read, using the fallback described in
		/// GetFileVersionOfAssembly.
		/// </summary>
		public Version Version => GetFileVersionOfAssembly();

		/// <summary>
		/// The download writes under this name and StartInstaller reads the archive back by the
		/// same name.
		/// </summary>
		private readonly string fileName = "VisuNetCCUpdate.zip";

		public MainUpdateViewModel()
		{
			appStoreService = IoC.Instance.Get<IAppStoreService>();
		}

		/// <summary>
		/// Clears messages and results so a reopened view does not show the last check.
		/// </summary>
		public void OnViewLoaded()
		{
			ErrorMessageCheckForUpdate = null;
			ErrorMessageInstallUpdate = null;
			NoUpdateFoundMessage = null;
			NewestUpdate = null;
			Updates?.Clear();
		}

		public void OnViewUnloaded()
		{
			NewestUpdate = null;
			Updates?.Clear();
		}

		public async Task InstallUpdateAsync()
		{
			ErrorMessageInstallUpdate = null;
			var update = NewestUpdate;
			string resultPath = "";
			var url = update.Url;

			// The description is set before the dialog opens so the bound dialog can display it.
			FolderBrowserDialogServiceDescription = "Select the download folder.";
			if (FolderBrowserDialogService.ShowDialog())
			{
				resultPath = FolderBrowserDialogService.ResultPath;
			}

			// A cancelled dialog or an update without a URL returns before the running flag is
			// set.
			if (string.IsNullOrEmpty(resultPath) || url == null)
			{
				return;
			}

			// The proxy-generated command for this method supplies the cancellation token that is
			// passed to the download.
			var asyncCommand = this.GetAsyncCommand(x => x.InstallUpdateAsync());
			var cancelToken = asyncCommand.CancellationTokenSource.Token;
			cancelToken.ThrowIfCancellationRequested();

			UpdateDownloadRunning = true;
			DownloadPercentageValue = 0;
			try
			{
				await appStoreService.DownloadFileFromEDMAsync(url, Path.Combine(resultPath, fileName), (x) =>
				{	DownloadPercentageValue = (int)(x.DownloadPercentage * 100);
					Log.Debug(this, x.DownloadPercentage.ToString());
				}, cancelToken);

				// Extraction starts only after the download completes. An exception while
				// extracting lands in the same catch and shows the download error.
				StartInstaller(resultPath);
			}
			catch (Exception e)
			{
				ErrorMessageInstallUpdate = "Error downloading update." + Environment.NewLine +
				                            "Please download Update manually from the Dordevel+Quadalio website." + Environment.NewLine + e.Message;
			}
			// Because the catch does not rethrow, this line runs after both success and failure.
			UpdateDownloadRunning = false;
		}

		public async Task CheckForUpdatesAsync()
		{
			CheckForUpdateRunning = true;
			ErrorMessageCheckForUpdate = null;
			NoUpdateFoundMessage = null;

			var asyncCommand = this.GetAsyncCommand(x => x.CheckForUpdatesAsync());
			var cancelToken = asyncCommand.CancellationTokenSource.Token;
			cancelToken.ThrowIfCancellationRequested();

			try
			{
				var update = await appStoreService.GetCCUpdatesAsync(Version, cancelToken);

				// Sorting descending by Version puts the highest version at index 0, which becomes
				// NewestUpdate.
				Updates = new ObservableCollection<VisuNetCCUpdate>(update.OrderByDescending(x => x.Version));

				if (Updates.Any())
				{
					NewestUpdate = Updates[0];
				}
				else
				{
					NewestUpdate = null;
					NoUpdateFoundMessage = "No update found. VisuNet CC is up to date.";
				}
			}
			catch (Exception e)
			{
				ErrorMessageCheckForUpdate = "Error checking for updates." + Environment.NewLine +
				                             "Please check for Updates manually on the Dordevel+Quadalio website." + Environment.NewLine + e.Message;
			}

			CheckForUpdateRunning = false;
		}

		public void OpenWebpage()
		{
			Process.Start(NewestUpdate.Webpage);
		}

		/// <summary>
		/// Under the DevExpress POCO naming rule, this method enables the OpenWebpage command. It
		/// is false while no update is selected or the update has no webpage.
		/// </summary>
		public bool CanOpenWebpage()
		{
			return !string.IsNullOrEmpty(NewestUpdate?.Webpage);
		}

		/// <summary>
		/// If the file version cannot be read, the error is logged and 6.0.0 is used.
		/// </summary>
		private Version GetFileVersionOfAssembly()
		{
			try
			{
				return VersionHelper.GetFileVersion();
			}
			catch (Exception e)
			{
				Log.Error(this, "Could not parse File Version from Assembly.", e);
			}
			return new Version(6, 0, 0);
		}

		private void StartInstaller(string resultPath)
		{
			// The extraction folder is deleted and recreated so files from an earlier download
			// cannot add a second .msi.
			string extractPath = Path.Combine(resultPath, "extracted");
			if (Directory.Exists(extractPath))
			{
				Directory.Delete(extractPath, true);
			}

			Directory.CreateDirectory(extractPath);

			appStoreService.ExtractZip(Path.Combine(resultPath, this.fileName), extractPath);

			// Exactly one .msi is required. With zero or several, the count is logged and no
			// prompt appears.
			var filesInPath = Directory.GetFiles(extractPath, "*.msi");
			if (filesInPath.Length != 1)
			{
				Log.Error(this, $"There is no msi file inside the extractedPath. Or there are more than one msi file. File count: {filesInPath.Length}.");
				return;
			}

			// Only Yes starts the installer; No and Cancel both return without installing.
			if (MessageBoxService.ShowMessage("Do you want to install the downloaded Update?", "Install", MessageButton.YesNoCancel, MessageIcon.Question) ==
			    MessageResult.Yes)
			{
				Process p = new Process();
				// msiexec /i installs the package. The path is quoted so folders with spaces work,
				// and the process is started without waiting for it.
				p.StartInfo = new ProcessStartInfo
				{
					FileName = "msiexec",
					WorkingDirectory = extractPath,
					Arguments = " /i \"" + filesInPath[0] + "\""
				};
				p.Start();
			}
		}
	}

	/// <summary>
	/// Designer data: four identical sample updates, with the download shown as running at 50
	/// percent.
	/// </summary>
	public class MainUpdateViewModelDesignTime
	{
		public bool CheckForUpdateRunning => false;
		public int DownloadPercentageValue => 50;
		public bool UpdateDownloadRunning => true;
		/// <summary>
		/// Each read builds a new list and returns its first entry.
		/// </summary>
		public VisuNetCCUpdate NewestUpdate => Updates[0];
		public List<VisuNetCCUpdate> Updates => new List<VisuNetCCUpdate>
		{
			new VisuNetCCUpdate(new Version(1, 0, 0, 0), "18-12345", "VisuNet CC", "Description", "Changelog", "Url", "Webpage", DateTime.Now),
			new VisuNetCCUpdate(new Version(1, 0, 0, 0), "18-12345", "VisuNet CC", "Description", "Changelog", "Url", "Webpage", DateTime.Now),
			new VisuNetCCUpdate(new Version(1, 0, 0, 0), "18-12345", "VisuNet CC", "Description", "Changelog", "Url", "Webpage", DateTime.Now),
			new VisuNetCCUpdate(new Version(1, 0, 0, 0), "18-12345", "VisuNet CC", "Description", "Changelog", "Url", "Webpage", DateTime.Now),
		};
	}
}
