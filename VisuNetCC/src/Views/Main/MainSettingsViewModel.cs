/*
 * Lets a settings view edit timeout and concurrency settings and the log level. OnViewLoaded reads
 * the settings object from the singleton settings service and copies each value into a bindable
 * property. OnViewUnloaded writes those properties back into the same object and passes it to the
 * service, so it relies on OnViewLoaded having set VisuNetCcSettings first. The log level is
 * handled separately: it is read from Log on load and written only by the Apply command.
 */
using System;
using DevExpress.Mvvm;
using DevExpress.Mvvm.DataAnnotations;
using VisuNetCC.Infrastructure;
using VisuNetCC.Infrastructure.DataTypes;
using VisuNetCC.Infrastructure.Interfaces;
using VisuNetCC.Infrastructure.Services;
using VisuNetCC.Services;

namespace VisuNetCC.Views.Main
{
	/// <summary>
	/// The attribute marks the class for a DevExpress POCO proxy, which turns the [Command] methods
	/// into bindable commands.
	/// </summary>
	[POCOViewModel]
	public class MainSettingsViewModel : ViewModelBase
	{
		private readonly VisuNetCCSettingsService settingsService;
		private readonly ILastProjectService lastProjectService;
		private int openCloseTimeout;
		private int connectionTimeout;
		private int refreshCycleTimeout;
		private int maintenanceAccessTimeout;
		/// <summary>
		/// The object the properties are copied from on load and written back into on unload.
		/// </summary>
		private VisuNetCcSettings visuNetCcSettings;
		private int maxSimultaneousActions;
		private LogLevel logLevel;

		public VisuNetCcSettings VisuNetCcSettings
		{
			get { return visuNetCcSettings; }
			set { SetProperty(ref visuNetCcSettings, value, "VisuNetCcSettings"); }
		}
		public int OpenCloseTimeout
		{
			get { return openCloseTimeout; }
			set { SetProperty(ref openCloseTimeout, value, "OpenCloseTimeout"); }
		}
		public int ConnectionTimeout
		{
			get { return connectionTimeout; }
			set { SetProperty(ref connectionTimeout, value, "ConnectionTimeout"); }
		}
		public int RefreshCycleTimeout
		{
			get { return refreshCycleTimeout; }
			set { SetProperty(ref refreshCycleTimeout, value, "RefreshCycleTimeout"); }
		}
		public int MaintenanceAccessTimeout
		{
			get { return maintenanceAccessTimeout; }
			set { SetProperty(ref maintenanceAccessTimeout, value, "MaintenanceAccessTimeout"); }
		}
		public int MaxSimultaneousActions
		{
			get { return maxSimultaneousActions; }
			set { SetProperty(ref maxSimultaneousActions, value, "MaxSimultaneousActions"); }
		}
		public LogLevel LogLevel
		{
			get { return logLevel; }
			set { SetProperty(ref logLevel, value, "LogLevel"); }
		}
		/// <summary>
		/// In design mode, fixed sample timeouts are set and a null project service is used, so the
		/// designer never reaches the IoC container.
		/// </summary>
		protected MainSettingsViewModel()
		{
			settingsService = VisuNetCCSettingsService.Instance;
			if (IsInDesignMode)
			{
				OpenCloseTimeout = 1;
				ConnectionTimeout = 2;
				RefreshCycleTimeout = 3;
				MaintenanceAccessTimeout = 4;
				lastProjectService = new NullLastProjectService();
				return;
			}
			lastProjectService = IoC.Instance.Get<ILastProjectService>();
		}

		public void OnViewLoaded()
		{
			// The settings are read again on every load, so the properties show whatever the
			// previous unload saved.
			VisuNetCcSettings = settingsService.GetVisuNetCCSettings();
			OpenCloseTimeout = VisuNetCcSettings.OpenCloseTimeout;
			ConnectionTimeout = VisuNetCcSettings.ConnectionTimeout;
			RefreshCycleTimeout = VisuNetCcSettings.RefreshCycleTimeout;
			MaintenanceAccessTimeout = VisuNetCcSettings.MaintenanceAccessTimeout;
			MaxSimultaneousActions = VisuNetCcSettings.MaxSimultaneousActions;
			// The log level comes from the logging configuration, not from the settings object.
			LogLevel = Log.GetCurrentLogLevel();
		}

		public void OnViewUnloaded()
		{
			// LogLevel is not written here; it takes effect only through Apply.
			VisuNetCcSettings.OpenCloseTimeout = OpenCloseTimeout;
			VisuNetCcSettings.ConnectionTimeout = ConnectionTimeout;
			VisuNetCcSettings.RefreshCycleTimeout = RefreshCycleTimeout;
			VisuNetCcSettings.MaintenanceAccessTimeout = MaintenanceAccessTimeout;
			VisuNetCcSettings.MaxSimultaneousActions = MaxSimultaneousActions;
			settingsService.SetVisuNetCCSettings(VisuNetCcSettings);
		}
		
		[Command]
		public void ResetToDefault()
		{
			// This works on a clone of Defaults rather than on Defaults itself. The reset values
			// are stored only when OnViewUnloaded passes them to the service.
			VisuNetCcSettings = (VisuNetCcSettings)((ICloneable)VisuNetCcSettings.Defaults).Clone();
			OpenCloseTimeout = VisuNetCcSettings.OpenCloseTimeout;
			ConnectionTimeout = VisuNetCcSettings.ConnectionTimeout;
			RefreshCycleTimeout = VisuNetCcSettings.RefreshCycleTimeout;
			MaintenanceAccessTimeout = VisuNetCcSettings.MaintenanceAccessTimeout;
			MaxSimultaneousActions = VisuNetCcSettings.MaxSimultaneousActions;
		}

		[Command]
		public void Apply()
		{
			// Only the log level is applied here; the other settings are saved on unload.
			Log.SetConfigurationXml(LogLevel);
		}

		[Command]
		public void OpenLogSaveLocation()
		{
			// The folder is the VisuNetCC subfolder of the user's roaming application data. Its
			// path is handed to Process.Start so the shell opens it.
			string path = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "VisuNetCC");
			System.Diagnostics.Process.Start(path);
		}
	}
}
