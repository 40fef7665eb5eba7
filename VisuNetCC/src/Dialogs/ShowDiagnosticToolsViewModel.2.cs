/*
 * Backs a diagnostics dialog for one device. On load it reads the device record from the database,
 * then on a thread-pool task builds a system-info report from the stored online data and fetches
 * the device's update log and image history through the device service, pushing each text into
 * bound properties through the dispatcher. GetLog reruns the same gather step, guarded by
 * HistoryRunning, and SaveLog writes the three texts into one UTF-16 file. Separately, Ping sends
 * one ICMP echo to the stored host name and writes the result to PingLog from the completion
 * callback. OnViewLoaded must run first, because it fetches the save-file service and sets the
 * host name and UpdateLogFeatureAvailable that later calls read.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using DevExpress.Mvvm;
using DevExpress.Mvvm.DataAnnotations;
using Microsoft.EntityFrameworkCore;
using VisuNetCC.CommunicationServices;
using VisuNetCC.Db.Interfaces;
using VisuNetCC.Db.Models;
using VisuNetCC.Infrastructure;
using VisuNetCC.Infrastructure.Interfaces;
using VisuNetCC.Models;

namespace VisuNetCC.Dialogs
{
    /// <summary>
    /// DevExpress builds a runtime subclass of this POCO view model. Its virtual properties raise
    /// change notification, and each [Command] method becomes a command whose CanExecute is the
    /// matching Can method, where one exists.
    /// </summary>
    [POCOViewModel]
    public class ShowDiagnosticToolsViewModel : ViewModelBase
    {
        /// <summary>
        /// Key of the device row this dialog reports on; used for both database lookups and for
        /// resolving the device service.
        /// </summary>
        private readonly int deviceId;
        private readonly RmDeviceServiceLocator deviceServiceLocator;
        private readonly IDbProvider dbProvider;
        private bool operationCanceled;
        /// <summary>
        /// Backing field of HistoryRunning; only the property setter should change it, so that
        /// command state is re-evaluated.
        /// </summary>
        private bool historyRunning;

        /// <summary>
        /// Set in OnViewLoaded, not in the constructor, because GetService only finds services once
        /// the view is attached; SaveLog relies on it.
        /// </summary>
        private ISaveFileDialogService saveFileDialogService;

        /// <summary>
        /// Ping instance of the latest request, kept so CancelPing can cancel it; null until the
        /// first ping.
        /// </summary>
        private Ping pingSender;
        /// <summary>
        /// Moves every bound property write made by GetHistoryAsync back onto the UI thread, since
        /// that method runs on a thread-pool task.
        /// </summary>
        private readonly IDispatcher dispatcher;

        /// <summary>
        /// Chains to the protected constructor, then stores the dependencies; no database or device
        /// call happens until OnViewLoaded.
        /// </summary>
        public ShowDiagnosticToolsViewModel(int deviceId, RmDeviceServiceLocator deviceServiceLocator, IDbProvider dbProvider, IDispatcher dispatcher) : this()
        {
            this.deviceId = deviceId;
            this.deviceServiceLocator = deviceServiceLocator;
            this.dbProvider = dbProvider;
            this.dispatcher = dispatcher;
        }

        /// <summary>
        /// Bare host name without port, used as the ping target and as the default file name; empty
        /// when the device lookup fails.
        /// </summary>
        private string hostname = string.Empty;

        /// <summary>
        /// Parameterless constructor for the generated subclass; in design mode only it fills
        /// ImageHistory with a fixed multi-paragraph text, and at runtime it sets nothing.
        /// </summary>
        protected ShowDiagnosticToolsViewModel()
        {
            if (IsInDesignMode)
            {
                this.ImageHistory = "Lorem ipsum dolor sit amet, consetetur sadipscing elitr, sed diam nonumy eirmod tempor invidunt ut labore et dolore magna aliquyam erat, sed diam voluptua. At vero eos et accusam et justo duo dolores et ea rebum. Stet clita kasd gubergren, no sea takimata sanctus est Lorem ipsum dolor sit amet. Lorem ipsum dolor sit amet, consetetur sadipscing elitr, sed diam nonumy eirmod tempor invidunt ut labore et dolore magna aliquyam erat, sed diam voluptua. At vero eos et accusam et justo duo dolores et ea rebum. Stet clita kasd gubergren, no sea takimata sanctus est Lorem ipsum dolor sit amet. Lorem ipsum dolor sit amet, consetetur sadipscing elitr, sed diam nonumy eirmod tempor invidunt ut labore et dolore magna aliquyam erat, sed diam voluptua. At vero eos et accusam et justo duo dolores et ea rebum. Stet clita kasd gubergren, no sea takimata sanctus est Lorem ipsum dolor sit amet." + Environment.NewLine + Environment.NewLine + "Duis autem vel eum iriure dolor in hendrerit in vulputate velit esse molestie consequat, vel illum dolore eu feugiat nulla facilisis at vero eros et accumsan et iusto odio dignissim qui blandit praesent luptatum zzril delenit augue duis dolore te feugait nulla facilisi.Lorem ipsum dolor sit amet, consectetuer adipiscing elit, sed diam nonummy nibh euismod tincidunt ut laoreet dolore magna aliquam erat volutpat.";
            }
        }

        [Command]
        public async Task OnViewLoaded()
        {
            this.saveFileDialogService = this.GetService<ISaveFileDialogService>();
            try
            {
                DeviceModel device;
                using (var db = dbProvider.GetDb())
                {
                    // FirstAsync throws when no device has this id, which lands in the catch
                    // below. Include loads OnlineData in the same query, so the version fields
                    // read below are available after the context is disposed.
                    device = await db.Devices.Include(x => x.OnlineData).FirstAsync(x => x.Id == deviceId);
                }
                // Display form host:port, e.g. HostName device1 and Port 8080 give device1:8080;
                // SaveLog checks this for emptiness.
                this.HostAddress = $"{device.HostName}:{device.Port}";
                this.hostname = device.HostName;

                // Service and shell versions decide whether the device can return an update log.
                // If anything here throws, UpdateLogFeatureAvailable keeps its default false and
                // GetHistoryAsync shows the not-available text.
                var versionCapabilityTester = new VersionCapabilityTester(device?.OnlineData?.CurrentServiceVersion, device?.OnlineData?.OnlineData?.ShellVersion);
                this.UpdateLogFeatureAvailable = versionCapabilityTester.SupportsUpdateLog();
            }
            catch (Exception e)
            {
                Log.Error(this, "Could find device inside the db.", e);
                // Cleared so that SaveLog falls back to the default file name and Ping gets an
                // empty host.
                this.HostAddress = string.Empty;
                this.hostname = string.Empty;
            }

            // Gathers the reports off the UI thread even after a failed lookup, where the
            // system-info step writes its own error text; exceptions from the device service
            // propagate out of this await.
            await Task.Run(this.GetHistoryAsync);
        }

        [Command]
        public void OnViewUnloaded()
        {

        }

        /// <summary>
        /// Set once in OnViewLoaded; not virtual, so the generated subclass raises no change
        /// notification for it.
        /// </summary>
        public string HostAddress { get; private set; }
        public bool UpdateLogFeatureAvailable { get; private set; }
        
        /// <summary>
        /// Image history text from the device, or a fixed message when the device returns a blank
        /// one; written only through the dispatcher.
        /// </summary>
        public virtual string ImageHistory { get; protected set; }

        public virtual string UpdateLog { get; protected set; }
        
        public virtual string SystemInfo { get; protected set; }
        
        public virtual string PingLog { get; protected set; }

        /// <summary>
        /// True from StartPing until the completion callback runs, or until a failed start; blocks
        /// overlapping pings.
        /// </summary>
        public virtual bool PingRunning { get; protected set; }

        [Command]
        public async Task GetLog()
        {
            // Same gather step as on load; GetHistoryAsync returns at once if the flag shows a run
            // in progress.
            await Task.Run(this.GetHistoryAsync);
        }

        /// <summary>
        /// CanExecute for GetLog: disabled while a gather runs or once OperationCanceled is set.
        /// The HistoryRunning setter re-raises CanExecuteChanged for this command.
        /// </summary>
        public bool CanGetLog()
        {
            return !this.HistoryRunning && !this.OperationCanceled; 
        }

        [Command]
        public void Ping()
        {
            // Uses the bare host name rather than HostAddress, because the ping target cannot
            // carry a port.
            var host = this.hostname;
            this.StartPing(host);
        }

        [Command]
        public void CancelPing()
        {
            try
            {
                // Null-conditional, so cancelling before any ping does nothing. A cancelled send
                // still raises PingCompleted, where the cancel is logged and PingRunning is
                // cleared.
                this.pingSender?.SendAsyncCancel();
            }
            catch (Exception e)
            {
                Log.Error(this, "Could not cancel ping", e);
            }
         }

        private void StartPing(string addressToPing)
        {
            // Allows one ping at a time, so PingLog and pingSender belong to a single request.
            // The completion callback clears PingRunning, or this method does if the send fails to start.
            if (this.PingRunning)
            {
                Log.Error(this, "Ping is already running.");
                return;
            }

            this.PingRunning = true;
            this.PingLog= string.Empty;

            var pingCompleted = new AutoResetEvent(false);


            // Timeout in milliseconds: 12000 ms is 12 seconds, after which the reply reports a
            // timeout status instead of success.
            var pingTimeout = 12000;
            var data = "aaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaa";
            // 32 ASCII characters give a 32-byte payload, which a successful reply echoes back and
            // reports as Bytes:32.
            var buffer = Encoding.ASCII.GetBytes(data);

            this.pingSender = new Ping();
            // TTL of 64 hops, with the don't-fragment flag set.
            var options = new PingOptions(64, true);
            // A new Ping is created per request, and the callback is attached before sending so no
            // completion is missed.
            this.pingSender.PingCompleted += PingCompletedCallback;

            // PingLog was just cleared, so each run's log starts with this header, e.g. Start ping
            // of device1 with timeout of 12000ms.
            var logBuilder = new StringBuilder(this.PingLog);
            logBuilder.AppendLine($"Start ping of {addressToPing} with timeout of {pingTimeout}ms.");
            this.PingLog = logBuilder.ToString();
            // Send the ping asynchronously.
            try
            {
                // Returns immediately and the result arrives in PingCompletedCallback. If this
                // throws, no callback follows, so the catch must clear PingRunning itself.
                this.pingSender.SendAsync(addressToPing, pingTimeout, buffer, options);
            }
            catch (Exception e)
            {
                Log.Error(this, "Could not start ping.", e);
                this.PingRunning = false;
            }

        }

        /// <summary>
        /// Rebuilds PingLog from its current text plus new lines: a cancel note and/or the error,
        /// then either an early return when there is no reply or one reply line. The finally clears
        /// PingRunning on every path, including the early return and any exception while
        /// formatting.
        /// </summary>
        private void PingCompletedCallback(object sender, PingCompletedEventArgs e)
        {
            try
            {
                var builder = new StringBuilder(this.PingLog);

                if (e.Cancelled)
                {
                    builder.AppendLine("Ping canceled.");
                }

                if (e.Error != null)
                {
                    builder.AppendLine("Ping failed: " + e.Error.ToString());
                }

                PingReply reply = e.Reply;

                // Cancelled or failed sends can carry no reply; the notes gathered above are still
                // published before returning.
                if (reply == null)
                {
                    this.PingLog = builder.ToString();
                    return;
                }

                if (reply.Status == IPStatus.Success)
                {
                    // E.g. a 32-byte echo in 5 ms with TTL 128 gives Reply of <address>: Bytes:32
                    // time: 5ms TTL:128.
                    builder.AppendLine($"Reply of {reply.Address.ToString()}: Bytes:{reply.Buffer.Length} time: {reply.RoundtripTime}ms TTL:{reply.Options.Ttl}");
                }
                else
                {
                    // Non-success statuses are written by enum name, e.g. Ping status: TimedOut.
                    builder.AppendLine($"Ping status: {reply.Status}");
                }

                this.PingLog = builder.ToString();
            }
            catch (Exception exception)
            {
                Log.Error(this, "Could not show ping result.", exception);
            }
            finally
            {
                this.PingRunning = false;
            }
        }

        /// <summary>
        /// Asks for a .log path and, unless the user cancels, writes the System Info, Update Log
        /// and Image Log sections in that order. Any exception, including one from the dialog
        /// service or the file system, is only logged.
        /// </summary>
        [Command]
        public async Task SaveLog()
        {
            try
            {
                this.saveFileDialogService.Filter = "Log File (.log)|*.log";
                this.saveFileDialogService.FilterIndex = 1;
                this.saveFileDialogService.Title = "Save Log";

                saveFileDialogService.DefaultExt = "log";
                // HostAddress and hostname are cleared together when the lookup fails, so this
                // falls back to the name device. Otherwise the file is named after the host, e.g.
                // device1.log.
                if (string.IsNullOrEmpty(this.HostAddress))
                {
                    saveFileDialogService.DefaultFileName = "device";
                }
                else
                {
                    saveFileDialogService.DefaultFileName = this.hostname;
                }

                // False when the user cancels, in which case nothing is written.
                if (this.saveFileDialogService.ShowDialog())
                {

                    var filePath = this.saveFileDialogService.File.GetFullName();
                    // WriteTextAsync opens the file in append mode, so an existing file is removed
                    // first to keep the report from landing after its old content.
                    if (File.Exists(filePath))
                    {
                        File.Delete(filePath);
                    }

                    // Each section is a title, a blank line, its text and blank separator lines;
                    // the texts are added with Append, so their own line endings are kept as they
                    // are.
                    StringBuilder completeLogBuilder = new StringBuilder();

                    completeLogBuilder.AppendLine("System Info");
                    completeLogBuilder.AppendLine("");
                    completeLogBuilder.Append(this.SystemInfo);
                    completeLogBuilder.AppendLine("");
                    completeLogBuilder.AppendLine("");

                    completeLogBuilder.AppendLine("");
                    completeLogBuilder.AppendLine("Update Log");
                    completeLogBuilder.AppendLine("");
                    completeLogBuilder.Append(this.UpdateLog);
                    completeLogBuilder.AppendLine("");
                    completeLogBuilder.AppendLine("");

                    completeLogBuilder.AppendLine("");
                    completeLogBuilder.AppendLine("Image Log");
                    completeLogBuilder.AppendLine("");
                    completeLogBuilder.Append(this.ImageHistory);
                    await this.WriteTextAsync(filePath, completeLogBuilder.ToString());
                }
            }
            catch (Exception e)
            {
                Log.Error(this, "Could not save the log to the disk.", e);
            }
        }

        /// <summary>
        /// Same rule as CanGetLog, so saving is disabled while the texts are still being filled.
        /// </summary>
        public bool CanSaveLog()
        {
            return !this.HistoryRunning && !this.OperationCanceled;
        }

        /// <summary>
        /// Written through the dispatcher in GetHistoryAsync. Only a real change raises
        /// PropertyChanged and re-evaluates the GetLog command, so setting the same value twice is
        /// silent.
        /// </summary>
        public bool HistoryRunning
        {
            get => this.historyRunning;
            protected set
            {
                if (this.historyRunning != value)
                {
                    this.SetProperty(ref this.historyRunning, value, () => HistoryRunning);
                    this.RaiseCanExecuteChanged(() => GetLog());
                }
            }
        }
        
        /// <summary>
        /// Public flag; once true, both GetLog and SaveLog report that they cannot execute.
        /// </summary>
        public bool OperationCanceled
        {
            get => this.operationCanceled;
            set
            {
                this.SetProperty(ref this.operationCanceled, value, () => OperationCanceled);
            }
        }


        /// <summary>
        /// Runs on a thread-pool task, so it computes each text here and hands only the assignment
        /// to the dispatcher. System info comes first from the database, then the update log and
        /// image history from the device service. The finally clears HistoryRunning even when a
        /// device call throws, and that exception is not caught here.
        /// </summary>
        private async Task GetHistoryAsync()
        {
            // Skips the run if a previous run has already set the flag through the dispatcher.
            if (this.HistoryRunning)
            {
                return;
            }

            try
            {
                // BeginInvoke queues the assignment without waiting, so this flag and the later
                // texts are applied on the UI thread in the order they were queued.
                this.dispatcher.BeginInvoke(() => { this.HistoryRunning = true; });

                // Built before any device call, so the system report still appears if the device
                // cannot be reached.
                var systemInfo = this.BuildSystemInfoString();

                this.dispatcher.BeginInvoke(() =>
                {
                    this.SystemInfo = systemInfo;
                });

                // Resolves the device service for this device id; both remote calls below go
                // through it.
                var deviceService = this.deviceServiceLocator.GetInstance(this.deviceId);

                // Decided in OnViewLoaded from the service and shell versions; when false, no
                // update-log request is made.
                if (this.UpdateLogFeatureAvailable)
                {
                    var updateLogList = await deviceService.GetUpdateLogAsync();

                    // Null and empty lists are treated alike and get the fixed message.
                    if (updateLogList != null && updateLogList.Any())
                    {
                        Log.Debug(this, "Load Update Log.");
                        var updateLog = this.ConvertUpdateLogListToString(updateLogList);

                        this.dispatcher.BeginInvoke(() =>
                        {
                            this.UpdateLog = updateLog;
                        });
                    }
                    else
                    {
                        Log.Debug(this, "Update log is null or empty.");
                        this.dispatcher.BeginInvoke(() =>
                        {
                            this.UpdateLog = "No update log available. \n";
                        });
                    }
                }
                else
                {
                    this.dispatcher.BeginInvoke(() =>
                    {
                        this.UpdateLog = "Feature not available." +
                                         "\n" +
                                         "Please update the RM Shell (Version 6.0 and higher).";
                    });
                }


                // Requested whether or not the update log was available.
                var history = await deviceService.GetHistoryAsync();
                // Null, empty or whitespace-only history is replaced by a fixed message.
                if (string.IsNullOrWhiteSpace(history))
                {
                    this.dispatcher.BeginInvoke(() =>
                    {
                        this.ImageHistory = "No image history available.";
                    });
                }
                else
                {
                    this.dispatcher.BeginInvoke(() =>
                    {
                        this.ImageHistory = history;
                    });

                }
            }
            finally
            {
                // Runs after every outcome and re-enables GetLog once the dispatcher processes it.
                this.dispatcher.BeginInvoke(() => { this.HistoryRunning = false; });
            }
        }

        /// <summary>
        /// Joins the entry texts one per line, e.g. entries A and B give A and B, each followed by
        /// a line break; an empty list gives an empty string.
        /// </summary>
        private string ConvertUpdateLogListToString(List<VisuNetServiceContracts.DataTypes.UpdateLogEntryCC> updateLogList)
        {
            var stringBuilder = new StringBuilder();
            foreach (var entry in updateLogList)
            {
                stringBuilder.AppendLine(entry.Text);
            }

            return stringBuilder.ToString();
        }

        /// <summary>
        /// Reads the device row again and formats fixed-width labelled lines grouped into sections.
        /// Null values of fields with a ?? fallback print -, while null values of fields without
        /// one print as nothing. Any exception keeps the lines built so far and adds an error line,
        /// so the result is never empty.
        /// </summary>
        private string BuildSystemInfoString()
        {
            var stringBuilder = new StringBuilder();
            var unknownPlaceholder = "-";
            DeviceModel device;

            device = null;
            try
            {
                using (var db = this.dbProvider.GetDb())
                {
                    // Runs synchronously on the calling thread; First throws when the id is
                    // missing, and the catch turns that into the error line.
                    device = db.Devices.Include(x => x.OnlineData)
                        .First(x => x.Id == this.deviceId);

                }

                if (device == null)
                {
                    stringBuilder.AppendLine("Error getting the system infos from db.");
                    return stringBuilder.ToString();
                }
                // Product version of the running assembly's file; shown as - when absent.
                var version = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly()?.Location)?.ProductVersion;


                stringBuilder.AppendLine("-------------------- General Device Infos  --------------------");
                stringBuilder.AppendLine($"Device Id:                         {device.Id}");
                stringBuilder.AppendLine($"Device Name:                       {device.Name ?? unknownPlaceholder}");
                stringBuilder.AppendLine($"Description:                       {device?.OnlineData?.OnlineData?.Description ?? unknownPlaceholder}");
                stringBuilder.AppendLine($"Serial Number:                     {device?.OnlineData?.OnlineData?.SerialNumber ?? unknownPlaceholder}");


                stringBuilder.AppendLine("");
                stringBuilder.AppendLine("-------------------- Connection Infos --------------------");
                stringBuilder.AppendLine($"Connection:                        {device.HostName ?? unknownPlaceholder}");
                stringBuilder.AppendLine($"Port:                              {device.Port}");
                stringBuilder.AppendLine($"Connection Status:                 {device.Status}");
                stringBuilder.AppendLine($"Last Connection Log:               {device.LastConnectionMessage ?? unknownPlaceholder}");
                stringBuilder.AppendLine($"CertificateThumbprint:             {device.CertificateThumbprint ?? unknownPlaceholder}");
                stringBuilder.AppendLine($"NeverShowCertificateWarningAgain:  {device.NeverShowCertificateWarningAgain}");

                stringBuilder.AppendLine("");
                stringBuilder.AppendLine("-------------------- Version Infos --------------------");
                stringBuilder.AppendLine($"Service Version:                   {device?.OnlineData?.CurrentServiceVersion ?? unknownPlaceholder}");
                stringBuilder.AppendLine($"Shell Version:                     {device?.OnlineData?.OnlineData?.ShellVersion ?? unknownPlaceholder}");
                stringBuilder.AppendLine($"Image Version:                     {device?.OnlineData?.OnlineData?.ImageVersion ?? unknownPlaceholder}");
                stringBuilder.AppendLine($"Image Description:                 {device?.OnlineData?.OnlineData?.ImageDescription ?? unknownPlaceholder}");
                stringBuilder.AppendLine($"Factory Reset Version:             {device?.OnlineData?.OnlineData?.FactoryResetVersion ?? unknownPlaceholder}");
                stringBuilder.AppendLine($"VisuNet Control Center Version:    {version ?? unknownPlaceholder}");

                stringBuilder.AppendLine("");
                stringBuilder.AppendLine("-------------------- OS Infos --------------------");
                stringBuilder.AppendLine($"Product Name:                      {device?.OnlineData?.OnlineData?.OsInformation?.ProductName ?? unknownPlaceholder}");
                stringBuilder.AppendLine($"Release ID:                        {device?.OnlineData?.OnlineData?.OsInformation?.ReleaseId ?? unknownPlaceholder}");
                stringBuilder.AppendLine($"Build Number:                      {device?.OnlineData?.OnlineData?.OsInformation?.CurrentBuildNumber ?? unknownPlaceholder}");
                stringBuilder.AppendLine($"Update Build Revision:             {device?.OnlineData?.OnlineData?.OsInformation?.UBR ?? unknownPlaceholder}");

                stringBuilder.AppendLine("");
                stringBuilder.AppendLine("-------------------- Performance Infos --------------------");
                // Without performance data, the five figures are replaced by one hint line; when
                // data is present, sizes pass through HelperFunctions.ConvertBytesToGB and are
                // labelled GB.
                if (device?.OnlineData?.OnlineData?.PerformanceData != null)
                {
                    stringBuilder.AppendLine($"Current CPU Percentage:            {device?.OnlineData?.OnlineData?.PerformanceData?.CPUPercentage}");
                    stringBuilder.AppendLine($"Total RAM:                         {HelperFunctions.ConvertBytesToGB(device.OnlineData.OnlineData.PerformanceData.RAMTotal)} GB");
                    stringBuilder.AppendLine($"Available RAM:                     {HelperFunctions.ConvertBytesToGB(device.OnlineData.OnlineData.PerformanceData.RAMAvailable)} GB");
                    stringBuilder.AppendLine($"Total Space Windows Partition:     {HelperFunctions.ConvertBytesToGB(device.OnlineData.OnlineData.PerformanceData.WindowsPartitionTotal)} GB");
                    stringBuilder.AppendLine($"Available Space Windows Partition: {HelperFunctions.ConvertBytesToGB(device.OnlineData.OnlineData.PerformanceData.WindowsPartitionAvailable)} GB");
                }
                else
                {
                    stringBuilder.AppendLine($"No performance data available. Update RM Shell.");
                }

                stringBuilder.AppendLine("");
                stringBuilder.AppendLine("-------------------- Display Infos --------------------");
                // Display values have no fallback, so missing display data leaves these values
                // blank.
                stringBuilder.AppendLine($"Main Display Height:               {device?.OnlineData?.OnlineData?.DisplayData?.MainDisplayHeight}");
                stringBuilder.AppendLine($"Main Display Width:                {device?.OnlineData?.OnlineData?.DisplayData?.MainDisplayWidth}");
                stringBuilder.AppendLine($"Main Display DPI:                  {device?.OnlineData?.OnlineData?.DisplayData?.MainDisplayDPI}");

                stringBuilder.AppendLine("");
                stringBuilder.AppendLine("-------------------- Auto Logon Infos --------------------");
                stringBuilder.AppendLine($"Enabled:                           {device?.OnlineData?.OnlineData?.AutoLogon?.IsEnabled}");
                stringBuilder.AppendLine($"Domain:                            {device?.OnlineData?.OnlineData?.AutoLogon?.Domain ?? unknownPlaceholder}");
                stringBuilder.AppendLine($"Username:                          {device?.OnlineData?.OnlineData?.AutoLogon?.Username ?? unknownPlaceholder}");

                stringBuilder.AppendLine("");
                stringBuilder.AppendLine("-------------------- Write Filter Infos --------------------");
                stringBuilder.AppendLine($"Is installed:                      {device?.OnlineData?.OnlineData?.UnifiedWriteFilterOnlineData?.IsInstalled}");
                stringBuilder.AppendLine($"Enabled in current session:        {device?.OnlineData?.OnlineData?.UnifiedWriteFilterOnlineData?.IsEnabledCurrentSession}");
                stringBuilder.AppendLine($"Enabled in next session:           {device?.OnlineData?.OnlineData?.UnifiedWriteFilterOnlineData?.IsEnabledNextSession}");
                stringBuilder.AppendLine($"Available Space:                   {device?.OnlineData?.OnlineData?.UnifiedWriteFilterOnlineData?.AvailableSpace}");
                stringBuilder.AppendLine($"Consumption:                       {device?.OnlineData?.OnlineData?.UnifiedWriteFilterOnlineData?.Consumption}");
                stringBuilder.AppendLine($"Critical Threshold:                {device?.OnlineData?.OnlineData?.UnifiedWriteFilterOnlineData?.CriticalThreshold}");
                stringBuilder.AppendLine($"Warning Threshold:                 {device?.OnlineData?.OnlineData?.UnifiedWriteFilterOnlineData?.WarningThreshold}");

                stringBuilder.AppendLine("");
                stringBuilder.AppendLine("-------------------- Local Input Infos --------------------");
                stringBuilder.AppendLine($"Keyboard enabled:                  {device?.OnlineData?.OnlineData?.LocalInputState.KeyboardEnabled}");
                stringBuilder.AppendLine($"Mouse enabled:                     {device?.OnlineData?.OnlineData?.LocalInputState.MouseEnabled}");
                stringBuilder.AppendLine($"Touch enabled:                     {device?.OnlineData?.OnlineData?.LocalInputState.TouchEnabled}");

                stringBuilder.AppendLine("");
                stringBuilder.AppendLine("-------------------- Network Infos --------------------");
                // One block of four lines per adapter, each followed by a blank line; with no
                // adapter list, the section stays empty under its header.
                if (device?.OnlineData?.OnlineData?.NetworkAdaptersOnlineData != null)
                {
                    foreach (var networkAdapter in device?.OnlineData?.OnlineData?.NetworkAdaptersOnlineData)
                    {
                        stringBuilder.AppendLine($"ID:                                {networkAdapter?.NetworkInterfaceId ?? unknownPlaceholder}");
                        stringBuilder.AppendLine($"Adapter Name:                      {networkAdapter?.NetworkAdapterName ?? unknownPlaceholder}");
                        stringBuilder.AppendLine($"Current Ip:                        {networkAdapter?.CurrentIpAddress ?? unknownPlaceholder}");
                        stringBuilder.AppendLine($"Operation Status:                  {networkAdapter?.OperationalStatus}");
                        stringBuilder.AppendLine($"");
                    }
                }

                stringBuilder.AppendLine("");
                stringBuilder.AppendLine("-------------------- Other Infos --------------------");
                stringBuilder.AppendLine($"Cleanup Status:                    {device?.OnlineData?.OnlineData?.CleanupStatus}");
                stringBuilder.AppendLine($"Current User Role:                 {device?.OnlineData?.OnlineData?.CurrentUser}");
                stringBuilder.AppendLine($"Desktop Sharing Enabled:           {device?.OnlineData?.OnlineData?.DesktopSharingEnabled}");

                stringBuilder.AppendLine($"Secure Tunnel Enabled:             {device?.OnlineData?.OnlineData?.SecureTunnelServiceEnabled}");
                stringBuilder.AppendLine($"Secure Tunnel Remote Port:         {device?.OnlineData?.OnlineData?.SecureTunnelRemotePort}");
                // License keys are joined with commas, e.g. keys A and B give A,B; the line is
                // left out entirely when there is no list.
                if (device?.OnlineData?.OnlineData?.LicenseKeys != null)
                {
                    stringBuilder.AppendLine($"Licenses:                          {string.Join(",", device?.OnlineData?.OnlineData?.LicenseKeys) ?? unknownPlaceholder}");
                }

                stringBuilder.AppendLine($"Maintenance Mode State:            {device?.OnlineData?.OnlineData?.MaintenanceModeState}");
                stringBuilder.AppendLine("");

                stringBuilder.AppendLine("");
                // Local date and time in the current culture's long formats, read by two separate
                // clock calls.
                stringBuilder.AppendLine($"Current Date:                      {DateTime.Now.ToLongDateString()}");
                stringBuilder.AppendLine($"Current Time:                      {DateTime.Now.ToLongTimeString()}");
            }
            catch (Exception ex)
            {
                // Lines appended before the failure stay in the builder, so the caller gets a
                // partial report ending in this error line.
                Log.Error(this, "Could not build System Info String.", ex);
                stringBuilder.AppendLine("Error getting the system infos.");
            }

            return stringBuilder.ToString();
        }

        /// <summary>
        /// Encodes as UTF-16 little-endian without a byte order mark and appends. FileMode.Append
        /// creates the file when it does not exist, which SaveLog ensures by deleting it first, and
        /// FileShare.None keeps other handles out while writing.
        /// </summary>
        private async Task WriteTextAsync(string filePath, string text)
        {
            byte[] encodedText = Encoding.Unicode.GetBytes(text);

            using (var sourceStream = new FileStream(filePath,
                FileMode.Append, FileAccess.Write, FileShare.None,
                bufferSize: 4096, useAsync: true))
            {
                await sourceStream.WriteAsync(encodedText, 0, encodedText.Length);
            }
        }
    }
}
