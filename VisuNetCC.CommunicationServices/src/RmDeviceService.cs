/*
 * Wraps calls to one remote device's shell service. Each public operation passes a lambda to
 * UsingServiceClient, which reloads the device row from the database, reuses or recreates the
 * cached client channel, runs the call with the configured timeout and turns failures into a
 * ConnectionStatus instead of throwing. Failures drop the cached channel, and status changes are
 * written to the device's LastConnectionMessage, followed by a DbDeviceChangedMessage.
 * Maintenance-mode calls go through a separate loop that converts fault exceptions, and
 * StartPolling sends maintenance keep-alives once per second on a dedicated thread, blocking its
 * caller until the first attempt finishes. The fields client and lastConnectionStatus are shared
 * by every call on the instance.
 */
using DevExpress.Mvvm;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Threading;
using System.Threading.Tasks;
using VisuNetCC.Db;
using VisuNetCC.Db.Exceptions;
using VisuNetCC.Db.Interfaces;
using VisuNetCC.Db.Messages;
using VisuNetCC.Db.Models;
using VisuNetCC.Infrastructure;
using VisuNetCC.Infrastructure.DataTypes;
using VisuNetCC.Infrastructure.Exceptions;
using VisuNetCC.Infrastructure.Extensions;
using VisuNetCC.Infrastructure.Interfaces;
using VisuNetCC.Infrastructure.Services;
using VisuNetCC.ServiceClient;
using VisuNetRMShell4ServiceClient.Interfaces;
using VisuNetServiceContracts;
using VisuNetServiceContracts.DataTypes;

namespace VisuNetCC.CommunicationServices
{
    public class RmDeviceService : IDisposable
    {
        /// <summary>
        /// Read from the settings on every access, so a changed ConnectionTimeout (in seconds)
        /// applies to the next request.
        /// </summary>
        public TimeSpan Timeout =>
            TimeSpan.FromSeconds(VisuNetCCSettingsService.Instance.ConnectionTimeout);

        /// <summary>
        /// Identifies the device row; every database lookup and every maintenance call in this
        /// class uses this value.
        /// </summary>
        private readonly int deviceId;
        private readonly IMessenger messenger;
        /// <summary>
        /// Cached channel, replaced when it is null or its remote host differs from the device's
        /// host name; set to null whenever a call fails.
        /// </summary>
        private IRMShell4ServiceClient client;
        private IFactoryResetStateService factoryResetStateService;
        /// <summary>
        /// Loop condition of the polling thread; StartPolling sets it, StopPolling and terminating
        /// keep-alive errors clear it.
        /// </summary>
        private bool enablePollingThread = false;
        private Thread _pollingThread;

        /// <summary>
        /// Only decides whether a success gets written: "Connection successful." is stored only
        /// when the previous status was not Online, so repeated successes don't rewrite the device
        /// row.
        /// </summary>
        private ConnectionStatus lastConnectionStatus;

        private IDbProvider dbProvider;


        /// <summary>
        /// Both services come from the IoC container, so they must be registered before an instance
        /// is constructed.
        /// </summary>
        public RmDeviceService(int deviceId, IMessenger messenger)
        {
            this.deviceId = deviceId;
            this.messenger = messenger;

            RegisterMessages();
            LoadServices();
        }

        private void LoadServices()
        {
            dbProvider = IoC.Instance.Get<IDbProvider>();
            factoryResetStateService = IoC.Instance.Get<IFactoryResetStateService>();
        }

        /// <summary>
        /// Exceptions from the keep-alive-style maintenance call propagate to the caller;
        /// FaultExceptions arrive as InvalidPasswordException or the fault itself.
        /// </summary>
        public async Task LeaveMaintenanceModeAsync()
        {
            await UsingMaintenanceServiceClientAsync(
                deviceId, async (channel, context, _rmDevice) => { await channel.LeaveMaintenanceModeAsync(); });
        }

        /// <summary>
        /// Case-insensitive prefix match: "invalid password. retry" matches, "Error: Invalid
        /// password." does not.
        /// </summary>
        protected static bool IsInvalidPasswordFault(IEnumerable<string> messages)
        {
            return messages.Any(message =>
                message.StartsWith("Invalid password.", StringComparison.InvariantCultureIgnoreCase));
        }

        /// <summary>
        /// The first test is a case-sensitive substring search; the second needs the whole message
        /// to equal the text, ignoring case.
        /// </summary>
        protected static bool IsProbablyDueToClockSkew(IEnumerable<string> messages)
        {
            return messages.Any(message => message.Contains("clock skew"))
                   || messages.Any(message => string.Equals(message,
                       "An error occurred when verifying security for the message.",
                       StringComparison.InvariantCultureIgnoreCase));
        }

        /// <summary>
        /// Two separate round trips; a failure in either is swallowed into a status, so OfflineData
        /// or the versions can be null while LastSynchronizationTime is still set to now.
        /// </summary>
        public virtual async Task<DeviceOfflineModel> GetDeviceOfflineDataAsync()
        {
            RMShellInformation shellInformation = null;
            await UsingServiceClient(async client => { shellInformation = await client.GetRMShellInformationAsync(); });

            var serviceVersion = await GetServiceVersionAsync();

            // use ShellBackend version if available.

            var shellVersion = string.IsNullOrWhiteSpace(shellInformation?.ShellBackendVersion)
                ? shellInformation?.ShellVersion
                : shellInformation?.ShellBackendVersion;

            return new DeviceOfflineModel
            {
                LastSynchronizationTime = DateTime.Now,
                LastServiceVersion = serviceVersion,
                LastShellVersion = shellVersion,
                OfflineData = shellInformation,
                UpdatedServiceVersion = serviceVersion
            };
        }

        /// <summary>
        /// Returns null when the connection fails, since the variable is only assigned inside the
        /// lambda.
        /// </summary>
        public async Task<string> GetServiceVersionAsync()
        {
            string serviceVersion = null;
            await UsingServiceClient(async client => { serviceVersion = await client.GetServiceVersionAsync(); });
            return serviceVersion;
        }

        /// <summary>
        /// If the first call succeeds and the second fails, onlineData is filled while
        /// currentServiceVersion stays empty and the state is the failure status.
        /// </summary>
        public async Task<(ConnectionStatus connectionStatus, DeviceOnlineData onlineData, string currentServiceVersion
            )> GetOnlineDataAsync()
        {
            DeviceOnlineData onlineData = null;
            var currentServiceVersion = string.Empty;
            var state = await UsingServiceClient(async client =>
            {
                onlineData = await client.GetDeviceOnlineDataAsync();
                currentServiceVersion = await client.GetServiceVersionAsync();
            });

            // Only an Online result is checked against the database and the factory-reset state;
            // failure states pass through unchanged.
            if (state == ConnectionStatus.Online)
            {
                using (var db = dbProvider.GetDb())
                {
                    // A second lookup, so a device removed after UsingServiceClient found it still
                    // throws here.
                    var device = await db.Devices.FindAsync(deviceId);
                    if (device == null)
                    {
                        Log.Error(this, "Could not find device inside db.");
                        throw new DbDeviceNotFoundException(
                            "Could not find the device inside the db.", deviceId);
                    }
                    // FactoryReset replaces Online, but the backend-mode and version checks below
                    // can still replace it with Faulty.
                    if (factoryResetStateService.IsInsideFactoryResetState(deviceId))
                        state = ConnectionStatus.FactoryReset;
                }
            }

            // Devices in a backend mode other than Normal are reported as
            // Faulty, even when the connection succeeded.
            if (onlineData?.BackendMode == BackendModeEnum.UpdateModeStartSetup ||
                onlineData?.BackendMode == BackendModeEnum.UpdateMode)
                state = ConnectionStatus.Faulty;

            // A version that does not parse, including a null one when the call failed, leaves the
            // state unchanged. This check runs last, so it overrides FactoryReset and
            // Faulty; "4.9.2" gives Faulty. "5.0" also gives Faulty,
            // because its undefined build (-1) compares below the 0 of 5.0.0.
            if (System.Version.TryParse(onlineData?.ShellVersion, out var DeviceShellVersion))
            {
                // device version is less than 5.0.0
                if (DeviceShellVersion < new System.Version(5, 0, 0))
                {
                    state = ConnectionStatus.Faulty;
                }
            }


            return (state, onlineData, currentServiceVersion);
        }

        /// <summary>
        /// Failures are not rethrown; the task completes with the outcome only visible in the log
        /// and the device's last connection message.
        /// </summary>
        public virtual async Task ShowNotificationAsync(string title, string text)
        {
            Log.Debug(this, $"Showing notification: {title} \"{text}\"");
            await UsingServiceClient(async client => { await client.ShowNotificationAsync(title, text); });
        }

        /// <summary>
        /// Like the other void-style calls, a failed connection completes normally without
        /// reporting the status.
        /// </summary>
        public virtual async Task OpenProfileAsync(string uuid)
        {
            Log.Debug(this, $"OpenProfile: {uuid}");
            await UsingServiceClient(async client => { await client.OpenProfile(uuid); });
        }

        public virtual async Task CloseProfileAsync(string uuid)
        {
            Log.Debug(this, $"CloseProfile: {uuid}");
            await UsingServiceClient(async client => { await client.CloseProfile(uuid); });
        }

        /// <summary>
        /// Null arguments are passed through unchanged to the service.
        /// </summary>
        public virtual async Task SetLocalInputStateAsync(bool? mouse, bool? keyboard, bool? touch)
        {
            await UsingServiceClient(async client => { await client.SetLocalInputStateAsync(mouse, keyboard, touch); });
        }

        /// <summary>
        /// Returns an empty string when the connection fails.
        /// </summary>
        public async Task<string> GetHistoryAsync()
        {
            var history = string.Empty;
            await UsingServiceClient(async client => { history = await client.GetImageHistoryAsync(); });
            return history;
        }

        /// <summary>
        /// The empty list is returned on failure; if the service itself returns null, null is
        /// returned.
        /// </summary>
        public async Task<List<LogEntryItemCC>> GetLatestLogEntriesAsync(int count)
        {
            var logEntries = new List<LogEntryItemCC>();

            await UsingServiceClient(async client => { logEntries = await client.GetLatestLogEntriesAsync(count); });

            return logEntries;
        }

        public async Task<List<LogEntryItemCC>> GetLogEntriesAsync(DateTime timestamp, int count)
        {
            var logEntries = new List<LogEntryItemCC>();

            await UsingServiceClient(async client => { logEntries = await client.GetLogEntriesAsync(timestamp, count); });

            return logEntries;
        }

        /// <summary>
        /// loads the names of all certificate stores, for the given store location
        /// </summary>
        public async Task<List<string>> GetCertificateStoreNamesAsync(StoreLocation storeLocation)
        {
            List<string> stores = null;
            var status =
                await UsingServiceClient(
                    async client =>
                    {
                        stores = await client.GetCertificateStoreNamesAsync(storeLocation);
                    });

            if (status != ConnectionStatus.Online)
                Log.Warn(this,
                    $"Could not get the Certificate Store from the device. Status: {status.ToString()}");

            return stores;
        }

        /// <summary>
        /// The task is not awaited, so this returns before the call completes and the caller gets
        /// no status.
        /// </summary>
        public void OpenTaskSwitcher()
        {
            UsingServiceClient(client =>
            {
                return client.OpenTaskSwitcherAsync();
            }).FireAndForget();
        }

        /// <summary>
        /// The error text stays empty when the connection fails, so an empty result is returned
        /// both for that case and for a service reply of an empty string.
        /// </summary>
        public virtual async Task<string> StartCleanupAsync()
        {
            var error = string.Empty;
            await UsingServiceClient(async client => { error = await client.StartCleanup(); });
            return error;
        }

        public virtual async Task<string> StopCleanupAsync()
        {
            var error = string.Empty;
            await UsingServiceClient(async client => { error = await client.StopCleanup(); });
            return error;
        }

        public virtual async Task<CleanupStatusReport> GetCleanupStatusAsync()
        {
            // A freshly constructed report is returned when the connection fails.
            var statusReport = new CleanupStatusReport();
            await UsingServiceClient(async client => { statusReport = await client.GetCleanupStatus(); });
            return statusReport;
        }

        /// <summary>
        /// The empty list is returned on failure, otherwise whatever the service returns.
        /// </summary>
        public virtual async Task<List<UpdateLogEntryCC>> GetUpdateLogAsync()
        {
            var updateLogs = new List<UpdateLogEntryCC>();
            await UsingServiceClient(async client => { updateLogs = await client.GetAllUpdateLogEntriesAsync(); });

            return updateLogs;
        }

        public virtual async Task<List<LocalUserDataContract>> GetLocalUsersAsync()
        {
            var localUser = new List<LocalUserDataContract>();

            await UsingServiceClient(async client => { localUser = await client.GetLocalUsersAsync(); });

            return localUser;
        }

        /// <summary>
        /// Blocks the calling thread, checking every 200 ms, until the polling loop has finished
        /// its first keep-alive attempt.
        /// </summary>
        public void StartPolling()
        {
            var firstKeepAliveReceived = false;

            // The loop runs while enablePollingThread is true and sends one keep-alive per pass.
            _pollingThread = new Thread(async () =>
            {
                while (enablePollingThread)
                {
                    try
                    {
                        await UsingMaintenanceServiceClientAsync(
                            deviceId, async (channel, context, _rmDevice) =>
                                { await channel.MaintenanceModeKeepAliveAsync(); });
                        Log.Info(this, $"Successfully polled at {DateTime.Now}");
                    }
                    catch (ChannelTerminatedException ex)
                    {
                        Log.Warn(this, "ChannelTerminatedException in MaintenanceModeKeepAliveAsync()", ex);
                        enablePollingThread = false;
                    }
                    catch (InvalidPasswordException ex)
                    {
                        Log.Warn(this, "InvalidPasswordException in MaintenanceModeKeepAliveAsync()", ex);
                    }
                    catch (Exception ex)
                    {
                        Log.Warn(this, "Exception in MaintenanceModeKeepAliveAsync()", ex);
                        enablePollingThread = false;
                    }
                    finally
                    {
                        // Set after the first attempt whatever its outcome, releasing the wait in
                        // StartPolling.
                        firstKeepAliveReceived = true;
                    }

                    // One second between keep-alive attempts.
                    await Task.Delay(1000);
                }
            });
            // Set before Start so the loop condition already holds when the thread first checks
            // it.
            enablePollingThread = true;

            _pollingThread.Name = "RMDeviceService_PollingThread";
            _pollingThread.Start();

            while (!firstKeepAliveReceived)
            {
                Thread.Sleep(200);
            }
        }

        /// <summary>
        /// Clearing the flag lets the loop exit at its next check; the Abort that follows is
        /// attempted anyway, and exceptions from it are only logged at debug level.
        /// </summary>
        public void StopPolling()
        {
            enablePollingThread = false;

            try
            {
                _pollingThread?.Abort();
            }
            catch (Exception e)
            {
                Log.Debug(this, "Could not stop polling thread", e);
            }
        }

        /// <summary>
        /// Core wrapper: returns Online on success, otherwise a failure status, and never throws
        /// except DbDeviceNotFoundException when the device row is missing.
        /// </summary>
        private async Task<ConnectionStatus> UsingServiceClient(Func<IRMShell4ServiceClient, Task> action)
        {
            // Measures the whole call including the database lookup; the elapsed time is logged in
            // the finally block.
            var sw = new System.Diagnostics.Stopwatch();
            sw.Start();
            DeviceModel device;
            // The device is reloaded on every call, so a changed host name is noticed by the host
            // check below.
            using (var db = dbProvider.GetDb())
            {
                device = await db.Devices.FindAsync(deviceId);
            }

            if (device == null)
            {
                Log.Error(this, $"Could not find device in db. {deviceId}");
                throw new DbDeviceNotFoundException(
                    "Could not find device in the db.", deviceId);
            }

            try
            {
                // The host comparison ignores case: a cached channel to "RM01" is reused for host
                // name "rm01", while "rm02" creates a new channel.
                if (client == null ||
                    !string.Equals(((IClientChannel)client).RemoteAddress.Uri.Host, device.HostName,
                        StringComparison.OrdinalIgnoreCase))
                {
                    client = await VisuNetCCClient.CreateServiceClient(deviceId);
                }
                // The action runs inside the shared client helper with Timeout applied.
                await VisuNetCCClient.UsingServiceClient(client, Timeout,
                     async (client) =>
                    {
                        await action(client);
                    });

                if (lastConnectionStatus != ConnectionStatus.Online)
                    WriteLastConnectionLog("Connection successful.");

                lastConnectionStatus = ConnectionStatus.Online;

                return ConnectionStatus.Online;
            }
            catch (MetadataNotFoundException ex)
            {
                Log.Info(this, $"{device.HostName} is offline.", ex);

                ClearCachedChannel();

                WriteLastConnectionLog("Connection failed. Metadata not found.", ex);

                lastConnectionStatus = ConnectionStatus.ConnectionRefused;

                return ConnectionStatus.ConnectionRefused;
            }
            catch (CertificateValidationException ex)
            {
                Log.Warn(this, "Invalid certificate.", ex);
                // Aborting first ends the channel immediately; the field is cleared so the next
                // call builds a new channel.
                client?.Abort();
                client?.Close();
                client = null;

                WriteLastConnectionLog("Connection failed. Invalid certificate.", ex);

                // The stored last status is ConnectionRefused, while the caller receives Faulty.
                lastConnectionStatus = ConnectionStatus.ConnectionRefused;

                return ConnectionStatus.Faulty;
            }
            catch (Exception ex) //This could be due to Invalid password or ClockSkew
            {
                // The collected exception messages are tested, not just the outer message.
                var messages = ex.IterateInnerMessages();

                // The channel is dropped before classifying the error, so every branch below leads
                // to a new channel on the next call.
                ClearCachedChannel();

                // The password test runs first, so messages matching both tests count as
                // IncorrectPassword.
                if (IsInvalidPasswordFault(messages))
                {
                    // Fallback text, used when the inner exception is not a FaultException.
                    var innerMessage = "RM Shell doesn't provide a message.";
                    if (ex.InnerException is FaultException)
                    {
                        innerMessage = ex.InnerException.Message;
                    }

                    Log.Warn(this, $"Incorrect password of device {device.HostName} -  {messages}");

                    WriteLastConnectionLog($"Connection failed. {innerMessage}");

                    lastConnectionStatus = ConnectionStatus.IncorrectPassword;

                    return ConnectionStatus.IncorrectPassword;
                }
                else if (IsProbablyDueToClockSkew(messages))
                {
                    Log.Warn(this,
                        $"Time difference between {device.HostName} and this pc is bigger than 12 h. Check Date, Time and Timezone of the RM.");
                    client?.Abort();
                    client?.Close();
                    client = null;

                    WriteLastConnectionLog(
                        $"Connection failed. Time difference between {device.HostName} and this pc is bigger than 12 h. Check Date, Time and Timezone of the RM.",
                        ex);

                    // As with certificate errors, ConnectionRefused is stored while Faulty is
                    // returned.
                    lastConnectionStatus = ConnectionStatus.ConnectionRefused;

                    return ConnectionStatus.Faulty;
                }

                // Any unrecognised error is reported as ConnectionRefused.
                Log.Warn(this, "Could not execute request", ex);
                
                WriteLastConnectionLog("Connection failed.", ex);

                lastConnectionStatus = ConnectionStatus.ConnectionRefused;

                return ConnectionStatus.ConnectionRefused;
            }
            finally
            {
                sw.Stop();
                Log.Debug(this, $"{nameof(UsingServiceClient)} took {sw.ElapsedMilliseconds} ms");
            }
        }

        /// <summary>
        /// Builds "[timestamp] message", adding the exception message on a new line when one is
        /// given, stores it on the device row and notifies listeners; errors are logged and never
        /// thrown.
        /// </summary>
        private void WriteLastConnectionLog(string logMessage, Exception ex = null)
        {
            try
            {
                var lastConnectionMessageString = string.Empty;

                var timestamp =
                    DataContractCopier.GetDeepCopy(DateTime.Now.ToString());

                if (ex is null)
                {
                    lastConnectionMessageString = $"[{timestamp}] {logMessage}";
                }
                else
                {
                    var message = ex.Message;
                    lastConnectionMessageString = $"[{timestamp}] {logMessage} \n Exception: {message}";
                }

                using (var db = dbProvider.GetDb())
                {
                    // First throws if the row is gone; the catch below logs it and skips the
                    // notification.
                    var lastConnectionMessage = db.Devices.First(x => x.Id == deviceId);
                    lastConnectionMessage.LastConnectionMessage = lastConnectionMessageString;
                    db.Update<DeviceModel>(lastConnectionMessage);
                    db.SaveChanges();
                }
                // Sent only after the change is saved, so listeners that reload the device see the
                // new message.
                messenger.Send(new DbDeviceChangedMessage(deviceId, DeviceChangeType.OnlineDataChanged, true));
            }
            catch (Exception ex1)
            {
                Log.Error(this, "Cannot write Last Connection Log.", ex1);
            }
        }

        /// <summary>
        /// Releases the cached channel: a faulted WCF channel must be aborted because Close throws
        /// on it, any other open channel is closed, and a failing Close falls back to Abort.
        /// </summary>
        private void ClearCachedChannel()
        {
            // Local copy, so the field can be nulled in the finally block while the instance is
            // still being shut down.
            var client = this.client;
            if (client == null) return;

            try
            {
                Log.Debug(this, $"Communication State: {client.State}");
                if (client.State == CommunicationState.Faulted)
                    client.Abort();
                else if (client.State != CommunicationState.Closed)
                    client.Close();
            }
            catch (Exception)
            {
                client.Abort();
            }
            finally
            {
                // Runs in every case, so the next call always creates a new channel.
                this.client = null;
            }
        }

        /// <summary>
        /// The loop breaks on success; HandleFaultException always throws, so a FaultException
        /// leaves the loop, and other exceptions propagate directly.
        /// </summary>
        public async Task UsingMaintenanceServiceClientAsync(int deviceId,
            Func<IRMShell4MaintenanceServiceClient, InstanceContext, int, Task> action)
        {
            while (true)
            {
                try
                {
                    await VisuNetCCClient.UsingMaintenanceServiceClientAsync(this.deviceId, action);
                    //finished
                    break;
                }
                catch (Exception ex) when (ex.InnerException is FaultException)
                {
                    HandleFaultException(ex);
                }
            }
        }

        /// <summary>
        /// Turns a wrapped FaultException into InvalidPasswordException when its message starts
        /// with "Invalid password." (ignoring case); otherwise rethrows the fault itself.
        /// </summary>
        private void HandleFaultException(Exception ex)
        {
            Log.Warn(this, "FaultException in UsingServiceClient: " + ex.InnerException, null);

            var faultEx = (FaultException)ex.InnerException;

            if (faultEx.Message.StartsWith(
                "Invalid password.", StringComparison.InvariantCultureIgnoreCase))
            {
                throw new InvalidPasswordException();
            }
            throw faultEx;
        }
        #region Disposable

        private bool _disposed = false;

        private void RegisterMessages()
        {
        }

        private void UnregisterMessages()
        {
        }

        /// <summary>
        /// The _disposed guard makes repeated calls do nothing; the cached channel is released both
        /// from Dispose and from the finalizer.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!this._disposed)
            {
                if (disposing)
                {
                    UnregisterMessages();
                }

                ClearCachedChannel();

                _disposed = true;
            }
        }

        public void Dispose()
        {
            Dispose(disposing: true);
            // The finalizer is skipped because the cleanup has already run.
            GC.SuppressFinalize(this);
        }

        ~RmDeviceService()
        {
            Dispose(disposing: false);
        }

        #endregion
    }
}
