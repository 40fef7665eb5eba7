/*
 * Backs a diagnostics dialog for one device: it reads the device record from the database, builds
 * a text report from the stored data, fetches the update log, image history and log entries from
 * the device service, runs an ICMP ping and writes everything to a log file. OnViewLoaded should
 * run first, since it fetches the save-file dialog service and the host name that Ping and SaveLog
 * use, then starts GetHistoryAsync on the thread pool. GetHistoryAsync and LoadMore push their
 * results to bound text properties and to LogEntries through the injected dispatcher. Ping state
 * lives in pingSender and PingRunning, which StartPing sets and PingCompletedCallback clears.
 * HistoryRunning and OperationCanceled gate the GetLog and SaveLog commands.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using DevExpress.Mvvm;
using DevExpress.Mvvm.DataAnnotations;
using Microsoft.EntityFrameworkCore;
using VisuNetCC.CommunicationServices;
using VisuNetCC.Db;
using VisuNetCC.Db.Interfaces;
using VisuNetCC.Db.Models;
using VisuNetCC.Infrastructure;
using VisuNetCC.Infrastructure.Extensions;
using VisuNetCC.Infrastructure.Helper;
using VisuNetCC.Infrastructure.Interfaces;
using VisuNetCC.Models;
using VisuNetServiceContracts.DataTypes;

namespace VisuNetCC.Dialogs
{
    /// <summary>
    /// ViewModel of <see cref="ShowDiagnosticTools"/>.
    /// </summary>
    [POCOViewModel]
    public class ShowDiagnosticToolsViewModel : ViewModelBase
    {
        /// <summary>
        /// Key of the device row that every database lookup here filters on, and the id handed to
        /// the service locator.
        /// </summary>
        private readonly int deviceId;
        /// <summary>
        /// Hands out the device service proxy for deviceId; GetHistoryAsync and LoadMore fetch it
        /// on each call.
        /// </summary>
        private readonly RmDeviceServiceLocator deviceServiceLocator;
        /// <summary>
        /// Each lookup takes a fresh context from this provider and disposes it in a using block
        /// before the loaded device is used.
        /// </summary>
        private readonly IDbProvider dbProvider;
        /// <summary>
        /// Backing field of OperationCanceled, which disables GetLog and SaveLog while it is true.
        /// </summary>
        private bool operationCanceled;
        /// <summary>
        /// Backing field of HistoryRunning; only the property setter changes it, so the GetLog
        /// can-execute refresh is always raised on a change.
        /// </summary>
        private bool historyRunning;
        /// <summary>
        /// Set in OnViewLoaded and used by SaveLog, so it stays null until the view has loaded.
        /// </summary>
        private ISaveFileDialogService saveFileDialogService;
        /// <summary>
        /// The Ping created by the most recent StartPing; CancelPing acts on this instance.
        /// </summary>
        private Ping pingSender;
        /// <summary>
        /// Queues property and collection updates from GetHistoryAsync, which runs on the thread
        /// pool, and from LoadMore.
        /// </summary>
        private readonly IDispatcher dispatcher;
        /// <summary>
        /// Bare host name without the port, used as the ping target and the default file name;
        /// empty if the device could not be read.
        /// </summary>
        private string hostname = string.Empty;

        /// <summary>
        /// Initializes a new instance of the <see cref="ShowDiagnosticToolsViewModel"/> class.
        /// </summary>
        /// <param name="deviceId">
        /// The currently selected device.
        /// </param>
        /// <param name="deviceServiceLocator">
        /// Used to connect to proxy instances.
        /// </param>
        /// <param name="dbProvider">
        /// Used to access the Db without lock.
        /// </param>
        /// <param name="dispatcher">
        /// Used to be able to execute code while diagnose dialog is already open.
        /// </param>
        public ShowDiagnosticToolsViewModel(int deviceId, RmDeviceServiceLocator deviceServiceLocator, IDbProvider dbProvider, IDispatcher dispatcher) : this()
        {
            // The protected constructor runs first through this(), so its design-mode branch
            // executes before these fields are set.
            this.deviceId = deviceId;
            this.deviceServiceLocator = deviceServiceLocator;
            this.dbProvider = dbProvider;
            this.dispatcher = dispatcher;
        }

        /// <summary>
        /// Gets a list of all LogEntries.
        /// </summary>
        public virtual ObservableCollection<LogEntryItemCC> LogEntries { get; protected set; } = new ObservableCollection<LogEntryItemCC>();

        /// <summary>
        /// Prevents a default instance of the <see cref="ShowDiagnosticToolsViewModel"/> class from being created.
        /// </summary>
        protected ShowDiagnosticToolsViewModel()
        {
            // Only in a designer does ImageHistory get this fixed two-paragraph text; at run time
            // it stays null until GetHistoryAsync sets it.
            if (IsInDesignMode)
            {
                this.ImageHistory =
                    "Lorem ipsum dolor sit amet, consetetur sadipscing elitr, sed diam nonumy eirmod tempor invidunt ut labore et dolore magna aliquyam erat, sed diam voluptua. At vero eos et accusam et justo duo dolores et ea rebum. Stet clita kasd gubergren, no sea takimata sanctus est Lorem ipsum dolor sit amet. Lorem ipsum dolor sit amet, consetetur sadipscing elitr, sed diam nonumy eirmod tempor invidunt ut labore et dolore magna aliquyam erat, sed diam voluptua. At vero eos et accusam et justo duo dolores et ea rebum. Stet clita kasd gubergren, no sea takimata sanctus est Lorem ipsum dolor sit amet. Lorem ipsum dolor sit amet, consetetur sadipscing elitr, sed diam nonumy eirmod tempor invidunt ut labore et dolore magna aliquyam erat, sed diam voluptua. At vero eos et accusam et justo duo dolores et ea rebum. Stet clita kasd gubergren, no sea takimata sanctus est Lorem ipsum dolor sit amet."
                    + Environment.NewLine
                    + Environment.NewLine
                    + "Duis autem vel eum iriure dolor in hendrerit in vulputate velit esse molestie consequat, vel illum dolore eu feugiat nulla facilisis at vero eros et accumsan et iusto odio dignissim qui blandit praesent luptatum zzril delenit augue duis dolore te feugait nulla facilisi.Lorem ipsum dolor sit amet, consectetuer adipiscing elit, sed diam nonummy nibh euismod tincidunt ut laoreet dolore magna aliquam erat volutpat.";
            }
        }

        #region Commands

        /// <summary>
        /// Called when [view loaded].
        /// </summary>
        /// <returns>Task.</returns>
        [Command]
        public async Task OnViewLoaded()
        {
            // SaveLog uses this service, so a save before this command has run would find the
            // field null.
            this.saveFileDialogService = this.GetService<ISaveFileDialogService>();

            try
            {
                DeviceModel device;
                using (var db = this.dbProvider.GetDb())
                {
                    // FirstAsync throws when no row has this id, and the catch below then leaves
                    // the host address and host name empty.
                    device = await db.Devices.Include(x => x.OnlineData).FirstAsync(x => x.Id == this.deviceId);
                }

                this.HostAddress = string.Format("{0}:{1}", device.HostName, device.Port);
                this.hostname = device.HostName;

                // Sets the capability flags early from the stored versions; GetHistoryAsync
                // computes them again after it checks the connection status.
                var tester = new VersionCapabilityTester(device?.OnlineData?.CurrentServiceVersion, device?.OnlineData?.OnlineData?.ShellVersion);
                this.UpdateLogFeatureAvailable = tester.SupportsUpdateLog();
                this.RMShellLogEntryAvailable = tester.SupportsLogEntries();
            }
            catch (Exception e)
            {
                Log.Error(this, "Could find device inside the db.", e);
                this.HostAddress = string.Empty;
                this.hostname = string.Empty;
            }

            // Runs after the try block whether or not the device was found, so the report and
            // history load still start; Task.Run keeps the work off the UI thread.
            await Task.Run(this.GetHistoryAsync);
        }

        /// <summary>
        /// Called when [view unloaded].
        /// </summary>
        [Command]
        public void OnViewUnloaded()
        {
        }

        /// <summary>
        /// Gets the host address.
        /// </summary>
        public string HostAddress { get; private set; }

        /// <summary>
        /// Gets a value indicating whether the update log feature available.
        /// </summary>
        public virtual bool UpdateLogFeatureAvailable { get; protected set; }

        /// <summary>
        /// Gets a value indicating whether the RM Shell log entries feature is available.
        /// </summary>
        public virtual bool RMShellLogEntryAvailable { get; protected set; }

        /// <summary>
        /// Gets the hardware image history.
        /// </summary>
        public virtual string ImageHistory { get; protected set; }

        /// <summary>
        /// Gets the log entry error message.
        /// </summary>
        public virtual string RMShellLogEntryErrorMessage { get; protected set; }

        /// <summary>
        /// Gets the update log.
        /// </summary>
        public virtual string UpdateLog { get; protected set; }

        /// <summary>
        /// Gets the system information.
        /// </summary>
        public virtual string SystemInfo { get; protected set; }

        /// <summary>
        /// Gets the ping log.
        /// </summary>
        public virtual string PingLog { get; protected set; }

        /// <summary>
        /// Gets a value indicating whether ping running.
        /// </summary>
        public virtual bool PingRunning { get; protected set; }

        /// <summary>
        /// Gets the update log.
        /// </summary>
        /// <returns>Task.</returns>
        [Command]
        public async Task GetLog()
        {
            // Reuses the loader that OnViewLoaded starts; GetHistoryAsync returns at once if a
            // load is already flagged as running.
            await Task.Run(this.GetHistoryAsync);
        }

        /// <summary>
        /// Check if command is executable.
        /// </summary>
        /// <returns>If the command can be executed.</returns>
        public bool CanGetLog()
        {
            // DevExpress pairs this with the GetLog command through its Can prefix; the
            // HistoryRunning setter asks for re-evaluation when a load starts or ends.
            return !this.HistoryRunning && !this.OperationCanceled;
        }

        /// <summary>
        /// Start a ping on the device.
        /// </summary>
        [Command]
        public void Ping()
        {
            // Uses the bare host name, because HostAddress carries a port and an ICMP echo has
            // none.
            string addressToPing = this.hostname;

            this.StartPing(addressToPing);
        }

        /// <summary>
        /// Cancel ping.
        /// </summary>
        [Command]
        public void CancelPing()
        {
            try
            {
                // The null-conditional covers a cancel before any ping was started. A cancelled
                // send still raises PingCompleted with Cancelled set, so the callback notes it and
                // clears PingRunning.
                this.pingSender?.SendAsyncCancel();
            }
            catch (Exception e)
            {
                Log.Error(this, "Could not cancel ping", e);
            }
        }

        /// <summary>
        /// Load more log entries from the RM Shell. This will automated update the UI of the log entry grid.
        /// </summary>
        /// <param name="count">Number of entries to fetch.</param>
        /// <returns>Nothing.</returns>
        [AsyncCommand]
        public async Task LoadMore(int count)
        {
            try
            {
                // Does nothing when the shell does not support log entries; the flag comes from
                // OnViewLoaded or from the last GetHistoryAsync run.
                if (this.RMShellLogEntryAvailable)
                {
                    DeviceModel device;
                    using (var db = this.dbProvider.GetDb())
                    {
                        // Reads the device again so the status check below uses the current stored
                        // state, not the state at load time.
                        device = await db.Devices.Include(x => x.OnlineData).FirstAsync(x => x.Id == this.deviceId);
                    }

                    // Only Online and Faulty devices are asked for entries; any other status is
                    // logged and the method returns without touching LogEntries.
                    if (device?.Status != ConnectionStatus.Online && device?.Status != ConnectionStatus.Faulty)
                    {
                        Log.Info(this, $"Skip load more request due to device status: {device?.Status}");
                        return;
                    }

                    var additionalEntries = new List<LogEntryItemCC>(); 
                    // The earliest timestamp already shown is the start of the next page. Example:
                    // entries at 10:00 and 10:05 give fetchFrom 10:00; with no entries yet, the
                    // current local time is used.
                    var oldestEntry = this.LogEntries.OrderBy(x => x.Timestamp).FirstOrDefault();
                    var fetchFrom = DateTime.Now;
                    if (oldestEntry != null)
                    {
                        fetchFrom = oldestEntry.Timestamp;
                    }
                    
                    var deviceService = this.deviceServiceLocator.GetInstance(this.deviceId);
                    // Asks the service for up to count entries from fetchFrom; the result replaces
                    // the empty list created above.
                    additionalEntries = await deviceService.GetLogEntriesAsync(fetchFrom, count);
  
                    // Updates the UI
                    this.dispatcher.BeginInvoke(() => this.LogEntries.AddRange(additionalEntries));
                }
            }
            catch (Exception e)
            {
                // Any failure in the lookup or the service call is logged, and the collection is
                // left as it was.
                Log.Error(this, "Could not cancel ping", e);
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Starts one asynchronous ICMP echo to addressToPing and returns before it completes;
        /// PingCompletedCallback writes the result and clears PingRunning. A call while PingRunning
        /// is true is logged and ignored, so only one ping runs at a time. PingLog is cleared
        /// first, so each run shows only its own lines.
        /// </summary>
        private void StartPing(string addressToPing)
        {
            if (this.PingRunning)
            {
                Log.Error(this, "Ping is already running.");
                return;
            }

            // Set before the send, so a second Ping command during this run is rejected by the
            // guard above.
            this.PingRunning = true;

            this.PingLog = string.Empty;

            // Wait 12 seconds for a reply.
            int timeout = 12000;

            // Create a buffer of 32 bytes of data to be transmitted.
            string data = "aaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaa";
            // ASCII encoding gives one byte per character, so the 32-character string yields a
            // 32-byte payload.
            byte[] buffer = Encoding.ASCII.GetBytes(data);
            
            // A new Ping for each run; the callback is attached to this instance only, and
            // pingSender now points to it for CancelPing.
            this.pingSender = new Ping();
            
            var pingOptions = new PingOptions(64, true);

            // Set the method that is called back when the send operation completes.
            this.pingSender.PingCompleted += this.PingCompletedCallback;

            // Seeded with the current PingLog, which is empty after the reset above, so the start
            // line becomes the first line.
            var sb = new StringBuilder(this.PingLog);
            sb.AppendLine($"Start ping of {addressToPing} with timeout of {timeout}ms.");
            this.PingLog = sb.ToString();

            // Send the ping asynchronously.
            try
            {
                // SendAsync returns at once; as an event-based async call it raises PingCompleted
                // through the synchronization context captured here, if there is one.
                this.pingSender.SendAsync(addressToPing, timeout, buffer, pingOptions);
            }
            catch (Exception e)
            {
                Log.Error(this, "Could not start ping.", e);
                // Resets the flag here because, after a send that threw, the guard in StartPing
                // would otherwise block every later ping.
                this.PingRunning = false;
            }
        }

        private void PingCompletedCallback(object sender, PingCompletedEventArgs e)
        {
            try
            {
                // If the operation was canceled, display a message to the user.
                var sb = new StringBuilder(this.PingLog);
                if (e.Cancelled)
                {
                    sb.AppendLine("Ping canceled.");
                }

                // The error text is appended as it is, after any cancellation line.
                if (e.Error != null)
                {
                    sb.AppendLine($"Ping failed: {e.Error}");
                }

                var reply = e.Reply;

                // With no reply, the lines gathered so far are stored and the method returns; the
                // finally block still clears PingRunning.
                if (reply == null)
                {
                    // Ping Failed
                    this.PingLog = sb.ToString();
                    return;
                }

                // Any status other than Success, such as TimedOut after the 12-second wait, prints
                // only the status name.
                if (reply.Status == IPStatus.Success)
                {
                    sb.AppendLine($"Reply of {reply.Address}: Bytes:{reply.Buffer.Length} time: {reply.RoundtripTime}ms TTL:{reply.Options.Ttl}");
                }
                else
                {
                    sb.AppendLine($"Ping status: {reply.Status}");
                }

                this.PingLog = sb.ToString();
            }
            catch (Exception excep)
            {
                // PingLog keeps the text it had before this callback; the finally block still
                // clears PingRunning.
                Log.Error(this, "Could not show ping result.", excep);
            }
            finally
            {
                // PingRunning is reset here, or by StartPing when the send fails to start. The finally
                // block lets the next ping start after success, failure, cancellation or an exception
                // while the text is built.
                this.PingRunning = false;
            }
        }

        /// <summary>
        /// Saves the log entries and system information to a log file,
        /// which can be used by tools like notepad.
        /// </summary>
        /// <returns>Returns a task.</returns>
        [Command]
        public async Task SaveLog()
        {
            try
            {
                // The filter uses the dialog's description|pattern form; FilterIndex 1 selects its
                // only entry.
                this.saveFileDialogService.Filter = "Log File (.log)|*.log";
                this.saveFileDialogService.FilterIndex = 1;
                this.saveFileDialogService.Title = "Save Log";
                this.saveFileDialogService.DefaultExt = "log";

                if (string.IsNullOrEmpty(this.HostAddress))
                {
                    this.saveFileDialogService.DefaultFileName = "device";
                }
                else
                {
                    this.saveFileDialogService.DefaultFileName = this.hostname;
                }

                // ShowDialog returns false when the user cancels, and then nothing is written.
                if (this.saveFileDialogService.ShowDialog())
                {
                    var filePath = this.saveFileDialogService.File.GetFullName();

                    // WriteTextAsync opens the file with FileMode.OpenOrCreate, which does not
                    // truncate, so an existing file is deleted first; otherwise a shorter report
                    // would leave old bytes at its end.
                    if (File.Exists(filePath))
                    {
                        File.Delete(filePath);
                    }

                    await this.WriteTextAsync(filePath);
                }
            }
            catch (Exception e)
            {
                // Errors from the dialog, the delete or the write are only logged; a partly
                // written file may remain on disk.
                Log.Error(this, "Could not save the log to the disk.", e);
            }
        }

        /// <summary>
        /// Determines whether this instance can save log.
        /// </summary>
        /// <returns>A value indicating whether this instance can save log.</returns>
        public bool CanSaveLog()
        {
            // The same condition as CanGetLog, bound to SaveLog by name; saving during a load
            // would write sections that are still being replaced.
            return !this.HistoryRunning && !this.OperationCanceled;
        }

        /// <summary>
        /// Gets a value indicating whether the history is currently being loaded.
        /// </summary>
        /// <value><c>true</c> if the history is being loaded; otherwise, <c>false</c>.</value>
        public bool HistoryRunning
        {
            get
            {
                return this.historyRunning;
            }
            protected set
            {
                // Equal values are skipped, so the can-execute refresh is raised only on a real
                // change.
                if (this.historyRunning != value)
                {
                    this.SetProperty(ref this.historyRunning, value, () => this.HistoryRunning);
                    // Asks DevExpress to query CanGetLog again, so the GetLog command enables or
                    // disables with the load.
                    this.RaiseCanExecuteChanged(() => this.GetLog());
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the operation was canceled or not due to missing
        /// information e.g. ModelType.
        /// </summary>
        public bool OperationCanceled
        {
            get
            {
                return this.operationCanceled;
            }

            set
            {
                this.SetProperty(ref this.operationCanceled, value, () => this.OperationCanceled);
            }
        }

        /// <summary>
        /// Loads everything the dialog shows for the device. It runs on a thread pool thread, so
        /// the text properties, HistoryRunning and LogEntries are changed through the dispatcher.
        /// It first sets fallback texts and the system report, and it stops with "feature not
        /// supported" texts unless the device is Online or Faulty. Otherwise it fills the update
        /// log, the image history and up to 500 latest log entries from the device service. There
        /// is no catch: exceptions reach the awaiting command, and the finally block queues
        /// HistoryRunning back to false.
        /// </summary>
        private async Task GetHistoryAsync()
        {
            // Returns at once while HistoryRunning is true, so a GetLog during a load does
            // nothing.
            if (this.HistoryRunning)
            {
                return;
            }

            try
            {
                // Fallback texts are set first and replaced below only when the device delivers
                // data, so the three text properties show nothing from an earlier run.
                this.dispatcher.BeginInvoke(() => { this.HistoryRunning = true; });
                this.dispatcher.BeginInvoke(() => { this.UpdateLog = Properties.Strings.ShowDiagnosticToolsViewModel_UpdateLogFeatureNotAvailable; });
                this.dispatcher.BeginInvoke(() => { this.ImageHistory = Properties.Strings.ShowDiagnosticToolsViewModel_NoImageHistoryAvailable; });
                this.dispatcher.BeginInvoke(() => { this.RMShellLogEntryErrorMessage = Properties.Strings.ShowDiagnosticToolsDialog_LogFeatureNotSupported; });

                // Built on this thread with its own synchronous query; only the finished string is
                // queued, so the UI thread just assigns it.
                var systemInfo = this.BuildSystemInfoString();
                this.dispatcher.BeginInvoke(() => { this.SystemInfo = systemInfo; });

                DeviceModel device;
                using (var db = this.dbProvider.GetDb())
                {
                    device = await db.Devices.Include(x => x.OnlineData).FirstAsync(x => x.Id == this.deviceId);
                }

                // Only Online and Faulty devices are queried. For any other status the three texts
                // become "feature not supported", both flags are cleared, and the method returns
                // before the service is contacted.
                if (device?.Status != ConnectionStatus.Online && device?.Status != ConnectionStatus.Faulty)
                {
                    this.dispatcher.BeginInvoke(() => { this.UpdateLog = Properties.Strings.ShowDiagnosticToolsViewModel_FeatureNotSupported; });
                    this.dispatcher.BeginInvoke(() => { this.ImageHistory = Properties.Strings.ShowDiagnosticToolsViewModel_FeatureNotSupported; });
                    this.dispatcher.BeginInvoke(() => { this.RMShellLogEntryErrorMessage = Properties.Strings.ShowDiagnosticToolsViewModel_FeatureNotSupported; });

                    this.UpdateLogFeatureAvailable = false;
                    this.RMShellLogEntryAvailable = false;
                    return;
                }

                // Recomputed from the versions just read, which may differ from those OnViewLoaded
                // saw; LoadMore reads RMShellLogEntryAvailable later.
                var tester = new VersionCapabilityTester(device.OnlineData?.CurrentServiceVersion, device.OnlineData?.OnlineData?.ShellVersion);
                this.UpdateLogFeatureAvailable = tester.SupportsUpdateLog();
                this.RMShellLogEntryAvailable = tester.SupportsLogEntries();
                
                var deviceService = this.deviceServiceLocator.GetInstance(this.deviceId);

                if (this.UpdateLogFeatureAvailable)
                {
                    var updateLogList = await deviceService.GetUpdateLogAsync();

                    // A null or empty list yields a fixed message instead of an empty text.
                    if (updateLogList != null && updateLogList.Any())
                    {
                        Log.Debug(this, "Load Update Log.");
                        var updateLog = this.ConvertUpdateLogListToString(updateLogList);

                        this.dispatcher.BeginInvoke(() => { this.UpdateLog = updateLog; });
                    }
                    else
                    {
                        Log.Debug(this, "Update log is null or empty.");
                        this.dispatcher.BeginInvoke(() => { this.UpdateLog = "No update log available. \n"; });
                    }
                }

                var history = await deviceService.GetHistoryAsync();
                // A blank history leaves the fallback message from the start in place.
                if (!string.IsNullOrWhiteSpace(history))
                {
                    this.dispatcher.BeginInvoke(() => { this.ImageHistory = history; });
                }

                if (this.RMShellLogEntryAvailable)
                {
                    // Fetches up to 500 of the latest entries. The queued action clears the
                    // collection before adding them, so a reload replaces the entries rather than
                    // appending; LoadMore then pages on from the earliest timestamp.
                    var logEntries = await deviceService.GetLatestLogEntriesAsync(500);
                    this.dispatcher.BeginInvoke(() =>
                    {
                        this.LogEntries?.Clear();
                        this.LogEntries.AddRange(logEntries);
                    });
                }
            }
            finally
            {
                // Queued in the finally block, so the flag is reset after success, after the early
                // return or after an exception.
                this.dispatcher.BeginInvoke(() => { this.HistoryRunning = false; });
            }
        }

        /// <summary>
        /// Joins the Text of each entry with one line break per entry. Example: entries "A" and "B"
        /// give "A" + NewLine + "B" + NewLine; an empty list gives an empty string.
        /// </summary>
        private string ConvertUpdateLogListToString(List<UpdateLogEntryCC> updateLogList)
        {
            var sb = new StringBuilder();

            foreach (var logEntry in updateLogList) 
            {
                sb.AppendLine(logEntry.Text);
            }

            return sb.ToString();
        }

        /// <summary>
        /// Builds the plain-text device report shown as SystemInfo and written by SaveLog. It runs
        /// its own synchronous query and writes labelled lines padded so the values start in one
        /// column. Missing strings print as "-", while other missing values print as empty text,
        /// because interpolating null gives an empty string. Any exception keeps the lines built so
        /// far and appends an error line, so every path returns a string.
        /// </summary>
        private string BuildSystemInfoString()
        {
            var sb = new StringBuilder();
            DeviceModel device = null;
            string notAvailable = "-";

            try
            {
                using (var db = this.dbProvider.GetDb())
                {
                    // First throws when no row matches, so a missing device ends in the catch
                    // block below.
                    device = db.Devices.Include(x => x.OnlineData).First(x => x.Id == this.deviceId);
                }

                if (device == null)
                {
                    sb.AppendLine("Error getting the system infos from db.");
                    return sb.ToString();
                }

                // The version comes from VersionHelper; a null result prints as "-".
                var versionResult = VersionHelper.GetFileVersion();
                var version = versionResult?.ToString();

                sb.AppendLine("-------------------- General Device Infos  --------------------");
                sb.AppendLine($"Device Id:                         {device.Id}");
                sb.AppendLine("Device Name:                       " + (device.Name ?? notAvailable));
                sb.AppendLine("Description:                       " + (device?.OnlineData?.OnlineData?.Description ?? notAvailable));
                sb.AppendLine("Serial Number:                     " + (device?.OnlineData?.OnlineData?.SerialNumber ?? notAvailable));
                sb.AppendLine(string.Empty);

                sb.AppendLine("-------------------- Connection Infos --------------------");
                sb.AppendLine("Connection:                        " + (device.HostName ?? notAvailable));
                sb.AppendLine($"Port:                              {device.Port}");
                sb.AppendLine($"Connection Status:                 {device.Status}");
                sb.AppendLine("Last Connection Log:               " + (device.LastConnectionMessage ?? notAvailable));
                sb.AppendLine("CertificateThumbprint:             " + (device.CertificateThumbprint ?? notAvailable));
                sb.AppendLine($"NeverShowCertificateWarningAgain:  {device.NeverShowCertificateWarningAgain}");
                sb.AppendLine(string.Empty);

                sb.AppendLine("-------------------- Version Infos --------------------");
                sb.AppendLine("Service Version:                   " + (device?.OnlineData?.CurrentServiceVersion ?? notAvailable));
                sb.AppendLine("Shell Version:                     " + (device?.OnlineData?.OnlineData?.ShellVersion ?? notAvailable));
                sb.AppendLine("Image Version:                     " + (device?.OnlineData?.OnlineData?.ImageVersion ?? notAvailable));
                sb.AppendLine("Image Description:                 " + (device?.OnlineData?.OnlineData?.ImageDescription ?? notAvailable));
                sb.AppendLine("Factory Reset Version:             " + (device?.OnlineData?.OnlineData?.FactoryResetVersion ?? notAvailable));
                sb.AppendLine("VisuNet Control Center Version:    " + (version ?? notAvailable));
                sb.AppendLine(string.Empty);

                sb.AppendLine("-------------------- OS Infos --------------------");
                sb.AppendLine("Product Name:                      " + (device?.OnlineData?.OnlineData?.OsInformation?.ProductName ?? notAvailable));
                sb.AppendLine("Release ID:                        " + (device?.OnlineData?.OnlineData?.OsInformation?.ReleaseId ?? notAvailable));
                sb.AppendLine("Build Number:                      " + (device?.OnlineData?.OnlineData?.OsInformation?.CurrentBuildNumber ?? notAvailable));
                sb.AppendLine("Update Build Revision:             " + (device?.OnlineData?.OnlineData?.OsInformation?.UBR ?? notAvailable));
                sb.AppendLine(string.Empty);

                sb.AppendLine("-------------------- Performance Infos --------------------");
                // The five performance lines are written only when performance data exists;
                // otherwise one line asks for a shell update.
                if (device?.OnlineData?.OnlineData?.PerformanceData != null)
                {
                    sb.AppendLine($"Current CPU Percentage:            {device?.OnlineData?.OnlineData?.PerformanceData?.CPUPercentage}");
                    sb.AppendLine($"Total RAM:                         {HelperFunctions.ConvertBytesToGB(device.OnlineData.OnlineData.PerformanceData.RAMTotal)} GB");
                    sb.AppendLine($"Available RAM:                     {HelperFunctions.ConvertBytesToGB(device.OnlineData.OnlineData.PerformanceData.RAMAvailable)} GB");
                    sb.AppendLine($"Total Space Windows Partition:     {HelperFunctions.ConvertBytesToGB(device.OnlineData.OnlineData.PerformanceData.WindowsPartitionTotal)} GB");
                    sb.AppendLine($"Available Space Windows Partition: {HelperFunctions.ConvertBytesToGB(device.OnlineData.OnlineData.PerformanceData.WindowsPartitionAvailable)} GB");
                }
                else
                {
                    sb.AppendLine("No performance data available. Update RM Shell.");
                }

                sb.AppendLine(string.Empty);
                sb.AppendLine("-------------------- Display Infos --------------------");
                // Display, auto logon and write filter values get no "-" fallback: a missing
                // object prints an empty value after the label.
                sb.AppendLine($"Main Display Height:               {device?.OnlineData?.OnlineData?.DisplayData?.MainDisplayHeight}");
                sb.AppendLine($"Main Display Width:                {device?.OnlineData?.OnlineData?.DisplayData?.MainDisplayWidth}");
                sb.AppendLine($"Main Display DPI:                  {device?.OnlineData?.OnlineData?.DisplayData?.MainDisplayDPI}");
                sb.AppendLine(string.Empty);

                sb.AppendLine("-------------------- Auto Logon Infos --------------------");
                sb.AppendLine($"Enabled:                           {device?.OnlineData?.OnlineData?.AutoLogon?.IsEnabled}");
                sb.AppendLine($"Domain:                            {device?.OnlineData?.OnlineData?.AutoLogon?.Domain ?? notAvailable}");
                sb.AppendLine($"Username:                          {device?.OnlineData?.OnlineData?.AutoLogon?.Username ?? notAvailable}");
                sb.AppendLine(string.Empty);

                sb.AppendLine("-------------------- Write Filter Infos --------------------");
                sb.AppendLine($"Is installed:                      {device?.OnlineData?.OnlineData?.UnifiedWriteFilterOnlineData?.IsInstalled}");
                sb.AppendLine($"Enabled in current session:        {device?.OnlineData?.OnlineData?.UnifiedWriteFilterOnlineData?.IsEnabledCurrentSession}");
                sb.AppendLine($"Enabled in next session:           {device?.OnlineData?.OnlineData?.UnifiedWriteFilterOnlineData?.IsEnabledNextSession}");
                sb.AppendLine($"Available Space:                   {device?.OnlineData?.OnlineData?.UnifiedWriteFilterOnlineData?.AvailableSpace}");
                sb.AppendLine($"Consumption:                       {device?.OnlineData?.OnlineData?.UnifiedWriteFilterOnlineData?.Consumption}");
                sb.AppendLine($"Critical Threshold:                {device?.OnlineData?.OnlineData?.UnifiedWriteFilterOnlineData?.CriticalThreshold}");
                sb.AppendLine($"Warning Threshold:                 {device?.OnlineData?.OnlineData?.UnifiedWriteFilterOnlineData?.WarningThreshold}");
                sb.AppendLine(string.Empty);

                sb.AppendLine("-------------------- Local Input Infos --------------------");
                sb.AppendLine($"Keyboard enabled:                  {device?.OnlineData?.OnlineData?.LocalInputState.KeyboardEnabled}");
                sb.AppendLine($"Mouse enabled:                     {device?.OnlineData?.OnlineData?.LocalInputState.MouseEnabled}");
                sb.AppendLine($"Touch enabled:                     {device?.OnlineData?.OnlineData?.LocalInputState.TouchEnabled}");
                sb.AppendLine(string.Empty);

                sb.AppendLine("-------------------- Network Infos --------------------");
                // Each adapter gets four lines and a blank line; with no adapter list, the section
                // stays empty under its heading.
                if (device?.OnlineData?.OnlineData?.NetworkAdaptersOnlineData != null)
                {
                    foreach (var networkAdapterOnlineData in device?.OnlineData?.OnlineData?.NetworkAdaptersOnlineData)
                    {
                        sb.AppendLine("ID:                                " + (networkAdapterOnlineData?.NetworkInterfaceId ?? notAvailable));
                        sb.AppendLine("Adapter Name:                      " + (networkAdapterOnlineData?.NetworkAdapterName ?? notAvailable));
                        sb.AppendLine("Current Ip:                        " + (networkAdapterOnlineData?.CurrentIpAddress ?? notAvailable));
                        sb.AppendLine($"Operation Status:                  {networkAdapterOnlineData?.OperationalStatus}");
                        sb.AppendLine(string.Empty);
                    }
                }

                sb.AppendLine(string.Empty);
                sb.AppendLine("-------------------- Other Infos --------------------");
                sb.AppendLine($"Cleanup Status:                    {device?.OnlineData?.OnlineData?.CleanupStatus}");
                sb.AppendLine($"Current User Role:                 {device?.OnlineData?.OnlineData?.CurrentUser}");
                sb.AppendLine($"Desktop Sharing Enabled:           {device?.OnlineData?.OnlineData?.DesktopSharingEnabled}");
                sb.AppendLine($"Secure Tunnel Enabled:             {device?.OnlineData?.OnlineData?.SecureTunnelServiceEnabled}");
                sb.AppendLine($"Secure Tunnel Remote Port:         {device?.OnlineData?.OnlineData?.SecureTunnelRemotePort}");
                // License keys are joined with commas on one line; the line is left out when there
                // is no key list.
                if (device?.OnlineData?.OnlineData?.LicenseKeys != null)
                {
                    sb.AppendLine("Licenses:                          " + (string.Join(",", device?.OnlineData?.OnlineData?.LicenseKeys) ?? notAvailable));
                }

                sb.AppendLine($"Maintenance Mode State:            {device?.OnlineData?.OnlineData?.MaintenanceModeState}");
                sb.AppendLine(string.Empty);
                sb.AppendLine(string.Empty);
                // Date and time are read separately from the local clock when the report is built,
                // not when it is saved.
                sb.AppendLine("Current Date:                      " + DateTime.Now.ToLongDateString());
                sb.AppendLine("Current Time:                      " + DateTime.Now.ToLongTimeString());
            }
            catch (Exception e)
            {
                Log.Error(this, "Could not build System Info String.", e);
                sb.AppendLine("Error getting the system infos.");
            }

            return sb.ToString();
        }

        /// <summary>
        /// Writes the report to filePath in a fixed order: system info, update log, image history,
        /// then the shell log entries. Each entry becomes one line of nine fields separated by
        /// semicolons, such as "&lt;timestamp&gt;;Error;&lt;logger&gt;;&lt;message&gt;;..."; a null
        /// field or entry leaves empty fields. It reads the properties and LogEntries as they stand
        /// at that moment, which is why SaveLog is disabled while a load runs.
        /// </summary>
        private async Task WriteTextAsync(string filePath)
        {
            // OpenOrCreate keeps any existing bytes, which is why SaveLog deletes an existing file
            // before calling this.
            using (var fs = new FileStream(filePath, FileMode.OpenOrCreate, FileAccess.ReadWrite))
            {
                using (var file = new StreamWriter(fs))
                {
                    await file.WriteLineAsync("System Info");
                    await file.WriteLineAsync(string.Empty);
                    // WriteAsync adds no line break, so the empty WriteLineAsync calls that follow
                    // end the section and separate it from the next heading.
                    await file.WriteAsync(this.SystemInfo);
                    await file.WriteLineAsync(string.Empty);
                    await file.WriteLineAsync(string.Empty);

                    await file.WriteLineAsync(string.Empty);
                    await file.WriteLineAsync("Update Log");
                    await file.WriteLineAsync(string.Empty);
                    await file.WriteAsync(this.UpdateLog);
                    await file.WriteLineAsync(string.Empty);
                    await file.WriteLineAsync(string.Empty);

                    await file.WriteLineAsync(string.Empty);
                    await file.WriteLineAsync("Image Log");
                    await file.WriteLineAsync(string.Empty);
                    await file.WriteAsync(this.ImageHistory);
                    await file.WriteLineAsync(string.Empty);
                    
                    // Unlike the sections above, no blank line follows this heading; the entries
                    // start on the next line.
                    await file.WriteLineAsync("RM Shell Log");
                    foreach (var logEntry in this.LogEntries)
                    {
                        await file.WriteLineAsync($"{logEntry?.Timestamp};{logEntry?.Level};{logEntry?.Logger};{logEntry?.Message};{logEntry?.Exception};{logEntry?.Application};{logEntry?.Domain};{logEntry?.Thread};{logEntry?.Username}");
                    }
                    
                    // Flushes the writer's buffer before Close; the using blocks would dispose
                    // both the writer and the stream anyway.
                    await file.FlushAsync();
                    file.Close();
                }
            }
        }

        #endregion
    }
}
