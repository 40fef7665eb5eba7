/*
 * Declares the WCF operations a client calls over one session to read device, profile,
 * certificate, file, cleanup and log data, and to trigger a few actions such as opening profiles,
 * starting cleanup or showing a notification. Every operation returns a Task, so callers await
 * each reply. Operations marked Obsolete stay in the contract beside the current ones.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;
using System.ServiceModel;
using System.Threading.Tasks;
using VisuNetServiceContracts.DataTypes;

namespace VisuNetServiceContracts
{
	/// <summary>
	/// This is the read and query contract. It also requires a session and has its own callback
	/// contract.
	/// </summary>
	[ServiceContract(
		Name = "IRMShell4Service",
		Namespace = "http://vendor.example/VisuNetCC4/Service/2016/04",
		CallbackContract = typeof(IRMShell4ServiceCallback),
        SessionMode = SessionMode.Required)]
	public interface IRMShell4Service
	{
		#region public methods

		[OperationContract]
		Task<int> IsAliveAsync();

		[OperationContract]
		Task<RMShellInformation> GetRMShellInformationAsync();

		[OperationContract]
		Task<DeviceOnlineData> GetDeviceOnlineDataAsync();

		[OperationContract]
		Task<string> GetServiceVersionAsync();

		/// <summary>
		/// Obsolete without its error flag raises only a compiler warning. Clients can still call
		/// this operation, and OperationContract keeps it in the service description.
		/// </summary>
		[OperationContract]
		[Obsolete("Obsolete since Version 3.0 - was never used.")]
		Task<ServiceInformation[]> GetServiceInterfacesAsync();

		[OperationContract]
		[Obsolete("Obsolete since Version 3.0 - was never used.")]
		Task<string> GetServiceHostUriAsync();

		[OperationContract]
		[Obsolete("Obsolete since Version 3.0 - was never used.")]
		Task<WindowInformation[]> GetOpenWindowsAsync();

		[OperationContract]
		Task<string> GetImageHistoryAsync();

		/// <summary>
		/// The screenshot comes back as a raw byte array, and this contract does not fix its
		/// encoding.
		/// </summary>
		[OperationContract]
		[Obsolete("Obsolete since Version 3.0 - was never used.")]
		Task<byte[]> GetScreenshotAsync(int display, int resolutionX, int resolutionY);

		/// <summary>
		/// Its Obsolete tag names an earlier version than the other obsolete operations, but it is
		/// still an exposed operation.
		/// </summary>
		[OperationContract]
		[Obsolete("Obsolete since Version 1.2")]
		Task<AutoConnectInformation[]> GetAutoConnectInformationAsync();

        /// <summary>
        /// The store location defaults to LocalMachine, the same default ImportCertificateAsync
        /// uses.
        /// </summary>
        [OperationContract]
        Task<List<string>> GetCertificateStoreNamesAsync(StoreLocation storeLocation = StoreLocation.LocalMachine);

        /// <summary>
        /// C# writes optional parameter defaults into each call site. So LocalMachine is filled in
        /// only for C# callers compiled against this interface, and every WCF message still carries
        /// an explicit store location.
        /// </summary>
        [OperationContract]
        Task<List<string>> GetCertificatesInStoreAsync(string storeName, StoreLocation storeLocation = StoreLocation.LocalMachine);

        [OperationContract]
		Task<List<ProfileStateDataContract>> GetProfileStates();

		[OperationContract]
		Task OpenProfile(string uuid);

		[OperationContract]
		Task CloseProfile(string uuid);

		[OperationContract]
		Task<bool> SetLocalInputStateAsync(bool? mouseEnabled, bool? keyboardEnabled, bool? touchscreenEnabled);

        [OperationContract]
        Task ShowNotificationAsync(string title, string text);

		[OperationContract]
		Task OpenTaskSwitcherAsync();

		[OperationContract]
		Task<string> GetImageTxtContentAsync();

        [OperationContract]
        Task<string> GetFactoryResetLogAsync();

        [OperationContract]
        Task<string> StartCleanup();

        [OperationContract]
        Task<string> StopCleanup();

        [OperationContract]
        Task<CleanupStatusReport> GetCleanupStatus();

        /// <summary>
        /// The path is the same integer folder selector that DeleteFileAsync and
        /// GetImageThumbnailAsync take.
        /// </summary>
        [OperationContract]
        Task<List<string>> DirFileAsync(int path);

        [OperationContract]
        Task<byte[]> GetImageThumbnailAsync(string fileName, int path, int resolutionX, int resolutionY);

        /// <summary>
        /// Three readers return UpdateLogEntryCC lists: every entry, entries from a start line on,
        /// or a range bounded by two line numbers.
        /// </summary>
        [OperationContract]
        Task<List<UpdateLogEntryCC>> GetAllUpdateLogEntriesAsync();

        [OperationContract]
        Task<List<UpdateLogEntryCC>> GetFromLineUpdateLogEntriesAsync(int startLine);

        /// <summary>
        /// Returns the update log entries between startLine and endLine.
        /// </summary>
        [OperationContract]
        Task<List<UpdateLogEntryCC>> GetRangeOfUpdateLogEntriesAsync(int startLine, int endLine);

        [OperationContract]
        Task<List<LocalUserDataContract>> GetLocalUsersAsync();

        [OperationContract]
        Task<List<LogEntryItemCC>> GetLatestLogEntriesAsync(int count);

        [OperationContract]
        Task<List<LogEntryItemCC>> GetLogEntriesAsync(DateTime timestamp, int count);
        #endregion
    }
}
