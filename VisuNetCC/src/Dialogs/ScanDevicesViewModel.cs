/*
 * Runs a device search dialog with two scans: a discovery search for IRMShell4Service endpoints
 * and a sweep of an IP range. Both feed the one EndPoints list, which skips host names already
 * listed, ignoring case. OnViewLoaded must run first: it fetches the services, builds both
 * one-second timers and the IP defaults, then starts a discovery scan. OnViewUnloaded cancels both
 * scans, disposes the timers and saves the IP timeout to settings. Each scan has a running flag, a
 * cancellation source that exists only while it runs and gates its Cancel command, and a timer
 * whose ticks raise a progress count up to an estimate.
 */
using DevExpress.Mvvm;
using DevExpress.Mvvm.DataAnnotations;
using DevExpress.Mvvm.Native;
using DevExpress.Mvvm.POCO;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using VisuNetCC.CommunicationServices.Services;
using VisuNetCC.Infrastructure;
using VisuNetCC.Infrastructure.Extensions;
using VisuNetCC.Infrastructure.Services;
using VisuNetCC.Views.RMDevices.DataTypes;
using VisuNetServiceContracts;
using Strings = VisuNetCC.Properties.Strings;
using Timer = System.Timers.Timer;

namespace VisuNetCC.Dialogs
{
    /// <summary>
    /// Instances come from ViewModelSource (see Create), so the constructor is protected and the
    /// public properties are virtual, letting the generated subclass add change notification.
    /// </summary>
    [POCOViewModel]
    public class ScanDevicesViewModel : ViewModelBase
    {
        #region Constants

        /// <summary>
        /// Seconds given to the discovery search; also the fixed maximum of the discovery progress
        /// count.
        /// </summary>
        private const int SCAN_TIMEOUT_DISCOVER = 15;
        /// <summary>
        /// Seconds after which an IP scan's token cancels itself whatever its estimate; also the
        /// progress estimate shown before the first IP scan computes its own.
        /// </summary>
        private const int SCAN_TIMEOUT_VIA_IP = 200;

        #endregion

        #region Properties

        protected IDispatcherService DispatcherService { get; private set; }
        /// <summary>
        /// Result list for both scans; scan callbacks add to it only through the dispatcher
        /// service.
        /// </summary>
        public virtual ObservableCollection<RMDeviceCommunicationItem> EndPoints { get; set; } = new ObservableCollection<RMDeviceCommunicationItem>();
        public virtual ObservableCollection<RMDeviceCommunicationItem> SelectedEndPoints { get; set; } = new ObservableCollection<RMDeviceCommunicationItem>();

        public virtual bool UseHostName { get; set; } = true;

        #endregion

        #region Constructor

        protected ScanDevicesViewModel()
        {
            // Sample rows appear only in the designer; at run time the list starts empty.
            if (IsInDesignMode)
            {
                EndPoints.Add(new RMDeviceCommunicationItem { HostName = "Test1", Port = 8023 });
                EndPoints.Add(new RMDeviceCommunicationItem { HostName = "Test2", Port = 8023 });
                EndPoints.Add(new RMDeviceCommunicationItem { HostName = "Test3", Port = 8023 });
                EndPoints.Add(new RMDeviceCommunicationItem { HostName = "Test4", Port = 8023 });
                EndPoints.Add(new RMDeviceCommunicationItem { HostName = "Test5", Port = 8023 });
            }
        }

        /// <summary>
        /// Use this rather than new, since only the generated subclass gets property notification.
        /// </summary>
        public static ScanDevicesViewModel Create()
        {
            return ViewModelSource.Create<ScanDevicesViewModel>();
        }

        #endregion

        #region OnLoaded/OnUnloaded

        [Command]
        public void OnViewLoaded()
        {
            // Keeps a dispatcher that was already obtained if the view loads again.
            DispatcherService ??= this.GetService<IDispatcherService>();

            messageBoxService = IoC.Instance.Get<IMessageBoxService>();
            // Both configure calls must come before the scan start, because the scan starts
            // timerDiscover and the finally blocks stop the timers.
            ConfigureDiscoveryScan();
            ConfigureViaIpScan();
            // Not awaited; the scan catches and logs its own errors.
            ScanDevicesViaDiscoverAsync().FireAndForget();
        }

        [Command]
        public void OnViewUnloaded()
        {
            // Cancel only signals the token; the scan's finally block runs once the awaited search
            // returns.
            CancelViaDiscover();

            // The handler is detached and the timer disposed; a later load builds a fresh timer in
            // ConfigureDiscoveryScan.
            timerDiscover.Elapsed -= TimerDiscoverElapsed;
            timerDiscover.Stop();
            timerDiscover.Dispose();

            CancelViaIp();

            timerViaIp.Elapsed -= TimerViaIpElapsed;
            timerViaIp.Stop();
            timerViaIp.Dispose();

            // Saves the IP probe timeout the user set, which ConfigureViaIpScan reads back on the
            // next load.
            var visuNetCCSettings = VisuNetCCSettingsService.Instance.GetVisuNetCCSettings();
            visuNetCCSettings.ScanTimeout = Timeout;
            VisuNetCCSettingsService.Instance.SetVisuNetCCSettings(visuNetCCSettings);
        }

        #endregion

        #region Discovery

        /// <summary>
        /// Non-null only between the start of a discovery scan and its finally block;
        /// CanCancelViaDiscover relies on this.
        /// </summary>
        private CancellationTokenSource cancelSourceDiscover;
        private bool scanDevicesViaDiscoverRunning;
        private Timer timerDiscover;

        public virtual bool ScanDevicesViaDiscoverRunning
        {
            get { return scanDevicesViaDiscoverRunning; }
            set
            {
                if (scanDevicesViaDiscoverRunning == value)
                {
                    return;
                }

                SetProperty(ref scanDevicesViaDiscoverRunning, value, () => ScanDevicesViaDiscoverRunning);
            }
        }

        /// <summary>
        /// Whole seconds counted by timer ticks, never above ScanViaDiscoverEstimatedDuration.
        /// </summary>
        public virtual int ScanViaDiscoverCurrentDuration { get; protected set; }
        public virtual int ScanViaDiscoverEstimatedDuration { get; protected set; }

        /// <summary>
        /// A direct call from OnViewLoaded bypasses the command's AllowMultipleExecution guard, so
        /// the running flag below is what prevents a second concurrent scan. It is checked before
        /// the try, so a refused start leaves the running scan's state alone.
        /// </summary>
        [AsyncCommand(AllowMultipleExecution = false)]
        public async Task ScanDevicesViaDiscoverAsync()
        {
            if (ScanDevicesViaDiscoverRunning)
            {
                return;
            }

            try
            {
                ScanDevicesViaDiscoverRunning = true;
                cancelSourceDiscover = new CancellationTokenSource();
                ScanViaDiscoverCurrentDuration = 0;
                timerDiscover.Start();

                // Refreshes both commands so the scan button turns off and Cancel turns on now
                // that the source exists.
                RaiseCanExecuteChanged(() => ScanDevicesViaDiscoverAsync());
                RaiseCanExecuteChanged(() => CancelViaDiscover());

                try
                {
                    // Passes the 15-second limit, the token and RemoteDeviceFound, which receives
                    // each endpoint found.
                    await RMShellService.Instance.FindServicesAsync(typeof(IRMShell4Service), TimeSpan.FromSeconds(SCAN_TIMEOUT_DISCOVER), RemoteDeviceFound, cancelSourceDiscover.Token);
                }
                catch (OperationCanceledException ex)
                {
                    // A cancel by the user or by unload ends the scan normally and is logged only
                    // as info.
                    Log.Info(this, "ScanDevices via discover canceled successfully.", ex);
                }
                catch (Exception ex)
                {
                    Log.Error(this, "Unknown Error in ScanDevices via discover", ex);
                }
            }
            catch (Exception e)
            {
                // Reached only by failures outside the search call, since the inner handlers
                // absorb those from the search.
                Log.Error(this, "Error in scanning via discover.", e);
                this.messageBoxService.Show(Strings.ScanDevicesViewModel_ErrorScanning, "Error", MessageBoxButton.OK, MessageBoxImage.Hand);
            }
            finally
            {
                // Clearing and nulling the source makes CanCancelViaDiscover false again, and the
                // progress count goes back to 0 before the commands are refreshed.
                ScanDevicesViaDiscoverRunning = false;
                cancelSourceDiscover.Dispose();
                cancelSourceDiscover = null;
                timerDiscover.Stop();
                ScanViaDiscoverCurrentDuration = 0;

                RaiseCanExecuteChanged(() => ScanDevicesViaDiscoverAsync());
                RaiseCanExecuteChanged(() => CancelViaDiscover());
            }
        }

        public bool CanScanDevicesViaDiscoverAsync()
        {
            return !ScanDevicesViaDiscoverRunning;
        }

        [Command]
        public void CancelViaDiscover()
        {
            cancelSourceDiscover?.Cancel();
        }

        public bool CanCancelViaDiscover()
        {
            return cancelSourceDiscover != null;
        }

        private void ConfigureDiscoveryScan()
        {
            // One tick per second with AutoReset, so each tick adds one second of progress.
            timerDiscover = new Timer
            {
                Interval = 1000.0,
                AutoReset = true
            };

            timerDiscover.Elapsed += TimerDiscoverElapsed;

            ScanViaDiscoverCurrentDuration = 0;
            // The estimate equals the discovery timeout, so the count tops out at 15.
            ScanViaDiscoverEstimatedDuration = SCAN_TIMEOUT_DISCOVER;
        }

        private void RemoteDeviceFound(EndpointAddress address)
        {
            // The host is upper-cased before it is stored and resolved.
            var hostName = address.Uri.Host.ToUpper();
            // A blocking DNS lookup on the callback's thread; the result is null when it fails.
            var ipAddress = GetIpAddressFromHostName(hostName);

            var endPoint = new RMDeviceCommunicationItem
            {
                HostName = hostName,
                Port = address.Uri.Port,
                IpAddress = ipAddress,
            };

            // A host already listed, including IP-scan entries whose host name is the IP string,
            // is dropped; case is ignored.
            if (EndPoints.Any(x => string.Equals(x.HostName, endPoint.HostName, StringComparison.OrdinalIgnoreCase)))
            {
                return;
            }

            DispatcherService.BeginInvoke(() =>
            {
                EndPoints.Add(endPoint);
            });
        }

        private string GetIpAddressFromHostName(string hostName)
        {
            try
            {
                var result = Dns.GetHostEntry(hostName);

                // Takes the first address the resolver returns, of whatever family, or null when
                // the list is empty.
                return result.AddressList.Length > 0 ? result.AddressList[0].ToString() : null;
            }
            catch (Exception e)
            {
                Log.Error(this, "Could not get the ip address.", e);

                return null;
            }
        }

        private void TimerDiscoverElapsed(object sender, ElapsedEventArgs e)
        {
            // Ticks still arriving after the finally block cleared the flag are ignored.
            if (!ScanDevicesViaDiscoverRunning)
            {
                return;
            }

            DispatcherService.BeginInvoke(() =>
            {
                // Example: with an estimate of 15, a count of 15 stays at 15 on further ticks.
                ScanViaDiscoverCurrentDuration = Math.Min(ScanViaDiscoverCurrentDuration + 1, ScanViaDiscoverEstimatedDuration);
            });
        }

        #endregion

        #region Scan via IP

        /// <summary>
        /// Non-null only while an IP scan runs; CanCancelViaIp tests this.
        /// </summary>
        private CancellationTokenSource cancelSourceViaIp;
        private Timer timerViaIp;
        private bool scanDevicesViaIpRunning;
        /// <summary>
        /// Each range setter refreshes the scan command so its enabled state follows
        /// CanScanDevicesViaIpAsync as the user types.
        /// </summary>
        public virtual string IpAddressBase
        {
            get => ipAddressBase;
            set
            {
                SetProperty(ref ipAddressBase, value, "IpAddressBase");
                RaiseCanExecuteChanged(() => ScanDevicesViaIpAsync());
            }
        }
        public virtual int IpStart
        {
            get => ipStart;
            set
            {
                SetProperty(ref ipStart, value, "IpStart");
                RaiseCanExecuteChanged(() => ScanDevicesViaIpAsync());
            }
        }
        public virtual int IpStop
        {
            get => ipStop;
            set
            {
                SetProperty(ref ipStop, value, "IpStop");
                RaiseCanExecuteChanged(() => ScanDevicesViaIpAsync());
            }
        }
        /// <summary>
        /// Per-address probe time in milliseconds, loaded from settings on load and saved on
        /// unload.
        /// </summary>
        public virtual int Timeout
        {
            get => timeout;
            set
            {
                SetProperty(ref timeout, value, "Timeout");
                RaiseCanExecuteChanged(() => ScanDevicesViaIpAsync());
            }
        }
        public virtual int ScanViaIpCurrentDuration { get; protected set; }

        public virtual int ScanViaIpEstimatedDuration { get; protected set; }

        public virtual bool ScanDevicesViaIpRunning
        {
            get { return scanDevicesViaIpRunning; }
            set
            {
                if (scanDevicesViaIpRunning == value)
                {
                    return;
                }

                SetProperty(ref scanDevicesViaIpRunning, value, () => ScanDevicesViaIpRunning);
            }
        }

        public virtual string InProgressText { get; set; }

        private string ipAddressBase;
        private int ipStart;
        private int ipStop;
        private IMessageBoxService messageBoxService;
        private int timeout;

        [AsyncCommand(AllowMultipleExecution = false)]
        public async Task ScanDevicesViaIpAsync()
        {
            try
            {
                if (ScanDevicesViaIpRunning)
                {
                    return;
                }

                ScanDevicesViaIpRunning = true;
                cancelSourceViaIp = new CancellationTokenSource();
                // A hard cap: after 200 seconds the token cancels and the scan ends through the
                // OperationCanceledException handler.
                cancelSourceViaIp.CancelAfter(TimeSpan.FromSeconds(SCAN_TIMEOUT_VIA_IP));
                InProgressText = "Performing Scan...";
                ScanViaIpCurrentDuration = 0;
                // Milliseconds = (range/10 + 1) × (Timeout + 300), with integer division, then
                // truncated to seconds; for 0–255 and Timeout 1000: 25 + 1 = 26, 26 × 1300 = 33800
                // ms, so 33 s.
                ScanViaIpEstimatedDuration = (int)TimeSpan.FromMilliseconds((((IpStop - IpStart) / 10) + 1) * (Timeout + 300)).TotalSeconds;
                timerViaIp.Start();

                RaiseCanExecuteChanged(() => ScanDevicesViaIpAsync());
                RaiseCanExecuteChanged(() => CancelViaIp());

                try
                {
                    // Found addresses come back through RemoteDeviceFoundViaIp and the current
                    // subrange through UpdateCurrentSearchRange.
                    await RMShellService.Instance.FindServicesViaIPScanAsync(IpAddressBase, IpStart, IpStop, TimeSpan.FromMilliseconds(Timeout), RemoteDeviceFoundViaIp, UpdateCurrentSearchRange, cancelSourceViaIp.Token);
                }
                catch (OperationCanceledException ex)
                {
                    // Both a user cancel and the 200-second cap land here.
                    Log.Info(this, "ScanDevices canceled successfully.", ex);
                }

                RaiseCanExecuteChanged(() => ScanDevicesViaIpAsync());
                RaiseCanExecuteChanged(() => CancelViaIp());
            }
            catch (Exception e)
            {
                // Any other failure, including one thrown by the scan service, is logged and shown
                // in a message box.
                Log.Error(this, "Error on Scan via ip.", e);
                this.messageBoxService.Show(Strings.ScanDevicesViewModel_ErrorScanning, "Error", MessageBoxButton.OK, MessageBoxImage.Hand);
            }
            finally
            {
                // Clears the flag, disposes and nulls the source so CanCancelViaIp turns false,
                // stops the timer and resets the progress count.
                ScanDevicesViaIpRunning = false;
                cancelSourceViaIp?.Dispose();
                cancelSourceViaIp = null;
                timerViaIp?.Stop();
                ScanViaIpCurrentDuration = 0;
            }
        }

        /// <summary>
        /// Each end of the range must lie within 0–255 and a base address must be set; the order of
        /// the two ends and Timeout are not checked.
        /// </summary>
        public bool CanScanDevicesViaIpAsync()
        {
            return IpStart >= 0
                   && IpStart <= 255
                   && IpStop >= 0
                   && IpStop <= 255
                   && !string.IsNullOrEmpty(IpAddressBase);
        }

        [Command]
        public void CancelViaIp()
        {
            // Does nothing when no IP scan is running.
            cancelSourceViaIp?.Cancel();
        }

        public bool CanCancelViaIp()
        {
            return cancelSourceViaIp != null;
        }

        private void ConfigureViaIpScan()
        {
            timerViaIp = new Timer
            {
                Interval = 1000.0,
                AutoReset = true
            };

            timerViaIp.Elapsed += TimerViaIpElapsed;

            ScanViaIpCurrentDuration = 0;
            // Placeholder until ScanDevicesViaIpAsync computes an estimate from the range.
            ScanViaIpEstimatedDuration = SCAN_TIMEOUT_VIA_IP;

            // The whole first local IPv4 address becomes the base; when there is none it is empty
            // and the scan command stays off.
            IpAddressBase = GetLocalIPAddress();
            IpStart = 0;
            IpStop = 255;

            Timeout = VisuNetCCSettingsService.Instance.GetVisuNetCCSettings().ScanTimeout;
            InProgressText = "Performing Scan...";
        }

        private void TimerViaIpElapsed(object sender, ElapsedEventArgs e)
        {
            if (!ScanDevicesViaIpRunning)
            {
                return;
            }

            DispatcherService.BeginInvoke(() =>
            {
                ScanViaIpCurrentDuration = Math.Min(ScanViaIpCurrentDuration + 1, ScanViaIpEstimatedDuration);
            });
        }

        private void RemoteDeviceFoundViaIp(string ip)
        {
            // Entries from the IP scan use the IP string as host name, which is what the duplicate
            // check compares, and always get port 8023.
            var endpoint = new RMDeviceCommunicationItem
            {
                HostName = ip,
                Port = 8023,
                IpAddress = ip,
            };

            if (EndPoints.Any(x => string.Equals(x.HostName, endpoint.HostName, StringComparison.OrdinalIgnoreCase)))
            {
                return;
            }

            DispatcherService.BeginInvoke(() =>
            {
                EndPoints.Add(endpoint);
            });
        }

        private void UpdateCurrentSearchRange(string currentSearchRange)
        {
            DispatcherService.BeginInvoke(() =>
            {
                // Prefixes the standard progress text with the subrange the service reports.
                InProgressText = $"{currentSearchRange} - Performing Scan...";
            });
        }

        private string GetLocalIPAddress()
        {
            // Returns the first InterNetwork (IPv4) address of the local host's DNS entry, or an
            // empty string if there is none.
            var host = Dns.GetHostEntry(Dns.GetHostName());
            foreach (var ip in host.AddressList)
            {
                if (ip.AddressFamily == AddressFamily.InterNetwork)
                {
                    return ip.ToString();
                }
            }
            return string.Empty;
        }

        #endregion
    }
}
