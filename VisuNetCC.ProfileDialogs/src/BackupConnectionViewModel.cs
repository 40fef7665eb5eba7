/*
 * Holds bindable state for an auto-connect, retry and backup-connection choice. The state is a
 * list of backup options with one selected, visibility and enabled flags, and unsigned countdown
 * and retry counters. Nothing here acts on the values; other code sets and reads them.
 */
namespace VisuNetCC.ProfileDialogs
{
	using System.Collections.Generic;
	using DevExpress.Mvvm;
	using DevExpress.Mvvm.DataAnnotations;

	/// <summary>
	/// One selectable entry in the options list. Neither value is checked, so null or duplicate
	/// names and UUIDs pass through.
	/// </summary>
	public class BackupConnectionOption
	{
		public string Name { get; set; }
		public string UUID { get; set; }
	}

	/// <summary>
	/// Under POCOViewModel, an instance created through DevExpress's ViewModelSource is a generated
	/// subclass whose virtual auto-properties raise change notifications. The properties must stay
	/// virtual for bindings to update.
	/// </summary>
	[POCOViewModel]
	public class AutoConnectViewModel : ViewModelBase
	{
		public virtual IList<BackupConnectionOption> BackupConnectionOptions { get; set; }
		public virtual BackupConnectionOption SelectedBackupConnection { get; set; }
		public virtual bool AutoConnectVisible { get; set; } = true;
		public virtual bool AutoConnectEnabled { get; set; }
		public virtual uint AutoConnectCountDown { get; set; } = 0;
		public virtual bool RetryVisible { get; set; } = true;
		public virtual bool BackupVisible { get; set; } = true;
		public virtual bool BackupConnectionEnabled { get; set; }
		public virtual uint BackupConnectionCountdown { get; set; } = 0;
		public virtual bool EnableRetry { get; set; }
		public virtual uint RetryCount { get; set; } = 0;
		public virtual uint RetryCountdown { get; set; } = 0;
		public AutoConnectViewModel(){}
	}
}
