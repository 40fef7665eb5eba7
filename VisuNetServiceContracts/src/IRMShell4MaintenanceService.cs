/*
 * Defines a duplex, session-bound WCF contract for putting the device into maintenance mode and
 * running administrative work there: firmware and RFID updates, certificate import, auto-logon and
 * password changes, restarts and factory-reset scripts. A client opens a session with an
 * initiating call, makes the IsInitiating = false calls inside that session, and closes it with
 * LeaveMaintenanceModeAsync. WCF rejects a non-initiating operation sent as the first call on a
 * channel. Status messages come back through IRMShell4MaintenanceServiceCallback on the same
 * channel. Obsolete operations stay in the contract, and Obsolete only produces compiler warnings.
 */
using System;
using System.Resources;
using System.Security.Authentication;
using System.Security.Cryptography.X509Certificates;
using System.ServiceModel;
using System.Threading.Tasks;
using RMShell.FactoryReset.Shared.DataContracts;
using RMShell.FactoryReset.Shared.Models.AutoRunScript;
using VisuNetServiceContracts;
using VisuNetServiceContracts.FaultContracts;

namespace VisuNetServiceContracts
{
    /// <summary>
    /// SessionMode.Required together with CallbackContract needs a binding that supports both
    /// sessions and duplex calls.
    /// </summary>
    [ServiceContract(
        Name = "IRMShell4MaintenanceService",
        Namespace = "http://vendor.example/VisuNetCC4/Maintenance/2016/04",
        CallbackContract = typeof(IRMShell4MaintenanceServiceCallback),
        SessionMode = SessionMode.Required)]
    public interface IRMShell4MaintenanceService
    {
        #region public methods

        /// <summary>
        /// Rejection can arrive as an AuthenticationException fault. The default for force helps
        /// only callers compiled against this interface, because optional parameter values are not
        /// carried in the WCF message.
        /// </summary>
        [FaultContract(typeof(AuthenticationException))]
        [OperationContract(IsInitiating = true)]
        Task<EnterMaintenanceModeResponse> EnterMaintenanceModeAsync(int timeout, bool force = false);

        [OperationContract(IsInitiating = true)]
        Task ForceMaintenanceModeAsync();

        [OperationContract(IsInitiating = true)]
        Task MaintenanceModeKeepAliveAsync();

        /// <summary>
        /// Because it is both initiating and terminating, it can be the first call, and the session
        /// ends after its reply, so no further calls are possible on that channel.
        /// </summary>
        [OperationContract(IsInitiating = true, IsTerminating = true)]
        Task LeaveMaintenanceModeAsync();

        [Obsolete("Obsolete since Version 2.0")]
        [OperationContract(IsInitiating = false)]
        Task<bool> IsUpdateShareAvailableAsync();

        [Obsolete("Obsolete since Version 2.0")]
        [OperationContract(IsInitiating = false)]
        Task<bool> SetUpdateShareEnableAsync(bool enable);

        /// <summary>
        /// Besides the bool result, a failure can arrive as FaultException&lt;UpdateFault&gt;, so
        /// callers must handle both.
        /// </summary>
        [OperationContract(IsInitiating = false)]
        [FaultContract(typeof(VisuNetServiceContracts.FaultContracts.UpdateFault))]
        Task<bool> PerformUpdateAsync(string filename);

        [OperationContract(IsInitiating = false)]
        Task<bool> RemoveOldFirmwareFilesAsync();

        [OperationContract(IsInitiating = false)]
        [Obsolete("Obsolete since Version 3.0 - was never used.")]
        Task<string> ExecuteCmdAsync(string cmd);

        [OperationContract(IsInitiating = false)]
        [Obsolete("Obsolete since Version 1.2")]
        Task<bool> SetAutoConnectInformationAsync(AutoConnectInformation[] autoConnectSettings);

        [OperationContract(IsInitiating = false)]
        Task<bool> SetRMShellInformationAsync(RMShellInformation information, RequiredRestartMode restartMode = RequiredRestartMode.NoRestartRequired);

        [OperationContract(IsInitiating = false)]
        [Obsolete("Obsolete since Version 3.0 - was never used.")]
        Task<bool> CloseWindowAsync(WindowInformation title);

        [OperationContract(IsInitiating = false)]
        [Obsolete("Obsolete since Version 3.0 - was never used.")]
        Task<bool> CloseAllWindowsAsync();

        [OperationContract]
        [Obsolete("Obsolete in Shell 6 (Protocol Version 3.0) due to no longer required.")]
        Task<bool> RestartRMShellAsync();

        /// <summary>
        /// A plain [OperationContract] keeps IsInitiating at its default of true. This call, like
        /// RestartRMShellAsync, ShutdownDeviceAsync and SetWriteFilterAndRestartDeviceAsync, can
        /// therefore open a session itself.
        /// </summary>
        [OperationContract]
        Task<bool> RestartDeviceAsync();

        [OperationContract]
        Task<bool> ShutdownDeviceAsync();

        [OperationContract(IsInitiating = false)]
        [Obsolete("Obsolete since Version 3.0 - replaced by Windows user based method")]
        Task<bool> SetPasswordAsync(UserEnum user, string newPassword);

        [OperationContract(IsInitiating = false)]
        Task<bool> ImportCertificateAsync(byte[] certBytes, string storeName, string password = "", StoreLocation storeLocation = StoreLocation.LocalMachine);

        [OperationContract]
        Task<bool> SetWriteFilterAndRestartDeviceAsync(bool enableWriteFilter);

        [OperationContract(IsInitiating = false)]
        [Obsolete("Obsolete since Version 3.0 - replaced by ExecuteFactoryResetAutoRunScriptV2Async")]
        Task<bool> ExecuteFactoryResetAutoRunScriptAsync(AutoRunScript autoRunScript, string networkSharePlainPassword);

        [OperationContract(IsInitiating = false)]
        Task DeleteFileAsync(string filename, int path);

        [OperationContract(IsInitiating = false)]
        Task<bool> ExecuteFactoryResetAutoRunScriptV2Async(AutoRunScriptDataContract autoRunScript, string networkSharePlainPassword);

        [OperationContract(IsInitiating = false)]
        [FaultContract(typeof(InvalidCredentialsFault))]
        Task EnableAutoLogon(string username, string domain, string password);

        [OperationContract(IsInitiating = false)]
        Task DisableAutoLogon();

        [OperationContract(IsInitiating = false)]
        [FaultContract(typeof(InvalidCredentialsFault))]
        Task ChangePasswordAsync(string userName, string currentPassword, string newPassword);

        [OperationContract(IsInitiating = false)]
        Task<bool> IsSelectedRfidReaderAvailableAsync();

        [OperationContract(IsInitiating = false)]
        Task<bool> FlashRfidFirmwareAsync(string fileName);

        #endregion
    }
}
