using DevExpress.Mvvm;
using DevExpress.Mvvm.DataAnnotations;
using DevExpress.Mvvm.POCO;
using Microsoft.EntityFrameworkCore;
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using VisuNetCC.CommunicationServices;
using VisuNetCC.CommunicationServices.Monitoring;
using VisuNetCC.Controls;
using VisuNetCC.Db.Base;
using VisuNetCC.Db.Interfaces;
using VisuNetCC.Db.Messages;
using VisuNetCC.Db.Models;
using VisuNetCC.Infrastructure;
using VisuNetCC.Infrastructure.DataTypes;
using VisuNetCC.Infrastructure.Interfaces;
using VisuNetCC.Infrastructure.Messages;
using VisuNetCC.Models;
using VisuNetCC.Properties;
using VisuNetCC4.Shared.Helper;
using VisuNetCC4.Shared.Interfaces;
using VisuNetCC4.Shared.Models;

namespace VisuNetCC.Views.Shadowing
{
    /// <summary>
    /// DevExpress generates a subclass in which the virtual auto-properties raise change
    /// notifications and the [Command] methods become commands whose Can* methods act as
    /// CanExecute, so instances must come from Create.
    /// </summary>
    [POCOViewModel]
    public class SessionShadowingDialogViewModel : DbDataAwareViewModelBase
    {
        /// <summary>
        /// Written only through the ConnectionState setter, so command availability and status text
        /// are refreshed on each change.
        /// </summary>
        private VncConnectionState connectionState;
        /// <summary>
        /// Kept so Disconnect can detach the same delegate from the tunnel's OnError that
        /// ConnectUsingSecuredConnection attached.
        /// </summary>
        private EventHandler<SecureTunnelEventArgs> secureTunnelOnErrorEventHandler;
        private SecureTunnelClient secureTunnelClient;
        /// <summary>
        /// Set when the tunnel reports that it uses the default certificate. While it is true,
        /// name-mismatch and chain-error notices are suppressed. HideNotificationBar resets it, and
        /// Connect calls HideNotificationBar at the start of each attempt.
        /// </summary>
        private bool useDefaultCertificateFound;
        /// <summary>
        /// Built by RefreshDataAsync from the device's service and shell versions, and null when no
        /// online data exists. It is read by the unsecured connect path and by CanOpenTaskSwitcher.
        /// </summary>
        private VersionCapabilityTester capabilityTester;

        private readonly RmDeviceServiceLocator deviceServiceLocator;
        private readonly IMessenger messenger;
        private readonly IDbProvider dbProvider;
        private readonly IDispatcher dispatcher;
        private readonly IPrivilegeService privilegeService;
        /// <summary>
        /// Resolved from the container in the same way as deviceServiceLocator;
        /// LocalInputStateChanged uses this one.
        /// </summary>
        private readonly RmDeviceServiceLocator rmDeviceServiceLocator;

        /// <summary>
        /// Goes through ViewModelSource so the caller receives the generated subclass with working
        /// notifications and commands, not a plain instance.
        /// </summary>
        public static SessionShadowingDialogViewModel Create(int deviceId)
        {
            return ViewModelSource.Create<SessionShadowingDialogViewModel>(() => new SessionShadowingDialogViewModel(deviceId));
        }

        /// <summary>
        /// Only resolves services from the container; device data is loaded later, in OnViewLoaded.
        /// </summary>
        protected SessionShadowingDialogViewModel(int deviceId)
        {
            DeviceId = deviceId;
            deviceServiceLocator = IoC.Instance.Get<RmDeviceServiceLocator>();
            messenger = IoC.Instance.Get<IMessenger>();
            dbProvider = IoC.Instance.Get<IDbProvider>();
            dispatcher = IoC.Instance.Get<IDispatcher>();
            privilegeService = IoC.Instance.Get<IPrivilegeService>();
            rmDeviceServiceLocator = IoC.Instance.Get<RmDeviceServiceLocator>();
        }

        public VncConnectionState ConnectionState
        {
            get => connectionState;
            set
            {
                // The CanExecute re-queries below run even when the value did not change.
                SetProperty(ref connectionState, value, () => ConnectionState);
                RaiseCanExecuteChanged(() => Connect());
                RaiseCanExecuteChanged(() => Disconnect());
                // ConnectionStatus is derived from this state, so its binding has to be told to
                // re-read it.
                RaisePropertyChanged(() => ConnectionStatus);
            }
        }

        /// <summary>
        /// Connecting and Connected put HostName into the localized text, Disconnected has fixed
        /// text, and any other state falls through to the Unknown text.
        /// </summary>
        public string ConnectionStatus
        {
            get
            {
                switch (ConnectionState)
                {
                    case VncConnectionState.Connecting: return string.Format(Strings.DesktopSharing_Connecting, HostName);
                    case VncConnectionState.Connected: return string.Format(Strings.DesktopSharing_Connected, HostName);
                    case VncConnectionState.Disconnected: return Strings.DesktopSharing_Disconnected;
                }

                return Strings.DesktopSharing_Unknown;
            }
        }

        /// <summary>
        /// Also used as the token for Messenger.Default sends, so only receivers registered for
        /// this device's id get the shadowing messages.
        /// </summary>
        public virtual int DeviceId { get; set; }

        /// <summary>
        /// Not virtual, so it raises no notification itself; RefreshDataAsync raises every property
        /// afterwards so bindings pick it up.
        /// </summary>
        public string HostName { get; private set; }

        /// <summary>
        /// Assigned from outside. Every event hook and every connect or disconnect call
        /// dereferences VncClient.vncControl.
        /// </summary>
        public VncClientControl VncClient { get; set; }

        public virtual bool EnableFullscreen { get; set; }

        public virtual bool EnableControl { get; set; }

        public virtual bool SecureTunnelServiceEnabled { get; set; }

        public virtual int SecureTunnelRemotePort { get; set; }

        public virtual string NotificationText { get; set; }

        public virtual bool ShowNotification { get; set; }

        /// <summary>
        /// Holds the encrypted password, which AesEncryption.DecryptStringFromBytes decrypts at
        /// connect time; when it is null, VncClientControl.Password is decrypted instead.
        /// </summary>
        public virtual byte[] DesktopSharingPassword { get; set; }

        public virtual VisuNetCC.Db.Models.ConnectionStatus Status { get; set; }

        public virtual bool TouchDisabled { get; set; }

        public virtual bool KeyboardDisabled { get; set; }

        public virtual bool MouseDisabled { get; set; }

        /// <summary>
        /// True when the device reports a service version whose protocol revision is not
        /// compatible; it blocks the local-input and task-switcher commands.
        /// </summary>
        public virtual bool IsServiceVersionTooNew { get; set; }

        #region Commands

        [Command]
        public async Task OnViewLoaded()
        {
            // Loading comes first so HostName, the tunnel settings, the password and
            // capabilityTester are filled before Connect reads them.
            await RefreshDataAsync();

            // The handlers are attached before connecting so the viewer's Connecting and Connected
            // events are not missed.
            this.VncClient.vncControl.ConnectedEvent += VncControl_ConnectedEvent;
            this.VncClient.vncControl.Connecting += VncControl_Connecting;
            this.VncClient.vncControl.ConnectionAccepted += VncControl_ConnectionAccepted;
            this.VncClient.vncControl.Disconnected += VncControl_Disconnected;
            this.VncClient.vncControl.AuthenticationFailed += VncControl_AuthenticationFailed;
            this.VncClient.vncControl.OnDisableRemoteInputChanged += VncControl_OnDisableRemoteInputChanged;

            RegisterMessages();

            await Connect();
        }

        [Command]
        public void OnViewUnloaded()
        {
            // Detaches exactly the handlers attached in OnViewLoaded, so viewer events no longer
            // change this model after the view closes.
            this.VncClient.vncControl.ConnectedEvent -= VncControl_ConnectedEvent;
            this.VncClient.vncControl.Connecting -= VncControl_Connecting;
            this.VncClient.vncControl.ConnectionAccepted -= VncControl_ConnectionAccepted;
            this.VncClient.vncControl.Disconnected -= VncControl_Disconnected;
            this.VncClient.vncControl.AuthenticationFailed -= VncControl_AuthenticationFailed;
            this.VncClient.vncControl.OnDisableRemoteInputChanged -= VncControl_OnDisableRemoteInputChanged;

            UnregisterMessages();

            // Runs last, after the messages are unregistered, so a device change arriving during
            // teardown does not trigger another reload.
            Disconnect();
        }

        [Command]
        public async Task Connect()
        {
            // BeginInvoke only queues this on the UI thread, so the state change and the cleared
            // notice may take effect after the connection work below has started.
            this.dispatcher.BeginInvoke(() =>
            {
                ConnectionState = VncConnectionState.Connecting;
                HideNotificationBar();
            });

            // True only means the connect call was issued without an exception. The actual
            // connection is reported later through the viewer's ConnectedEvent.
            var vncConnectionEstablished = false;

            if (SecureTunnelServiceEnabled)
            {
                // Each path does its blocking work on the thread pool and, if it fails, calls
                // Disconnect itself before returning false.
                vncConnectionEstablished = await EstablishSecureVncConnectionAsync();
            }
            else
            {
                vncConnectionEstablished = await EstablishUnsecuredVncConnectionAsync();
            }

            // On failure nothing is broadcast here; Disconnect has already sent
            // ObservationStopped.
            if (vncConnectionEstablished)
            {
                this.dispatcher.BeginInvoke(() =>
                {
                    Messenger.Default.Send(new SessionShadowingMessage { MessageType = SessionShadowingMessage.SessionShadowingMessageType.ObservationChanged }, DeviceId);

                    SendNotificationThatObservationHasStarted();
                });
            }
        }

        public bool CanConnect()
        {
            // Enabled only in the Disconnected state, so a second connect cannot start while one
            // is connecting or connected.
            return ConnectionState == VncConnectionState.Disconnected;
        }

        [Command]
        public void Disconnect()
        {
            // The error handler is detached before Stop, so any tunnel error raised afterwards no
            // longer reaches OnSecureTunnelError. The client reference itself is kept.
            if (this.secureTunnelClient != null)
            {
                if (this.secureTunnelOnErrorEventHandler != null)
                {
                    this.secureTunnelClient.OnError -= this.secureTunnelOnErrorEventHandler;
                }

                this.secureTunnelClient?.Stop();
            }

            // The viewer is a UI control, and Disconnect is also reached from thread-pool code
            // (the connect failure paths and tunnel errors), so the call is made synchronously on
            // the dispatcher. Auto-reconnect is turned off before the viewer disconnects.
            dispatcher.Invoke(() =>
            {
                VncClient.vncControl.EnableAutoReconnect = false;
                VncClient.vncControl.Disconnect();
            });

            ConnectionState = VncConnectionState.Disconnected;
            HideNotificationBar();

            // Let others know, that we disconnected
            Messenger.Default.Send(new SessionShadowingMessage { MessageType = SessionShadowingMessage.SessionShadowingMessageType.ObservationStopped }, DeviceId);
        }

        public bool CanDisconnect()
        {
            // Enabled only once the viewer has reported Connected, not while it is still
            // connecting.
            return ConnectionState == VncConnectionState.Connected;
        }

        [Command]
        public async Task LocalInputStateChanged(string param)
        {
            bool? mouseEnabled = null;
            bool? keyboardEnabled = null;
            bool? touchEnabled = null;

            switch (param.ToLower())
            {
                case "mouse":
                    mouseEnabled = !MouseDisabled;
                    break;

                case "keyboard":
                    keyboardEnabled = !KeyboardDisabled;
                    break;

                case "touch":
                    touchEnabled = !TouchDisabled;
                    break;
            }

            await this.rmDeviceServiceLocator.GetInstance(DeviceId).SetLocalInputStateAsync(mouseEnabled, keyboardEnabled, touchEnabled);

            // Asks for an immediate refresh of this device so the input state stored in the
            // database is read again.
            this.ForceRefresh();
        }

        public bool CanLocalInputStateChanged(string param)
        {
            // param is ignored. The command needs the ShutdownDevice privilege, an Online device
            // and a compatible protocol revision.
            return this.privilegeService.HasPrivilege(Infrastructure.DataTypes.Privilege.
                ShutdownDevice) && this.Status == VisuNetCC.Db.Models.ConnectionStatus.Online && !IsServiceVersionTooNew;
        }

        [Command]
        public void OpenTaskSwitcher()
        {
            IoC.Instance.Get<RmDeviceServiceLocator>().GetInstance(DeviceId).OpenTaskSwitcher();
        }

        /// <summary>
        /// Besides the privilege, online and version checks used for local input, this also needs
        /// the device's versions to support opening the task switcher.
        /// </summary>
        public bool CanOpenTaskSwitcher()
        {
            return this.privilegeService.HasPrivilege(Privilege.
                ShutdownDevice) && this.Status == VisuNetCC.Db.Models.ConnectionStatus.Online && this.capabilityTester.SupportsOpeningTaskSwitcher()
                && !IsServiceVersionTooNew;
        }

        #endregion Commands

        /// <summary>
        /// Uses the same fire-and-forget path as the observation notice, but with the
        /// control-started title and text.
        /// </summary>
        public void SendNotificationThatRemoteControlHasStarted()
        {
            var title = Strings.DesktopSharing_ControlStarted_Title;
            var text = Strings.DesktopSharing_ControlStarted_Text;

            SendMessage(title, text);
        }

        private void SendNotificationThatObservationHasStarted()
        {
            var title = Strings.DesktopSharing_ObservationStarted_Title;
            var text = Strings.DesktopSharing_ObservationStarted_Text;

            SendMessage(title, text);
        }

        /// <summary>
        /// The device service is resolved on the calling thread. The notification call then runs on
        /// the thread pool and is not awaited, so the caller, usually the UI dispatcher, does not
        /// wait for the device.
        /// </summary>
        private void SendMessage(string title, string text)
        {
            var deviceService = this.deviceServiceLocator.GetInstance(DeviceId);

            Task.Run(async () =>
            {
                await deviceService.ShowNotificationAsync(title, text);
            });
        }

        /// <summary>
        /// Goes through the injected messenger rather than Messenger.Default, with the device id
        /// carried inside the message.
        /// </summary>
        private void ForceRefresh()
        {
            var refreshMessage = new RequestImmediateRefreshMessage(DeviceId);
            this.messenger.Send(refreshMessage);
        }

        /// <summary>
        /// A null client is turned into an exception, which the caller catches to log it and
        /// disconnect. The client and its error handler are stored before Start, so Disconnect can
        /// detach and stop them even if a later step fails.
        /// </summary>
        private void ConnectUsingSecuredConnection()
        {
            var secureTunnelClientSettings = new SecureTunnelClientSettings();
            secureTunnelClientSettings.SecureTunnelRemoteServer = HostName;
            secureTunnelClientSettings.SecureTunnelRemotePort = SecureTunnelRemotePort;

            var secureTunnelClientService = IoC.Instance.Get<ISecureTunnelClientService>();
            var configuredSecureTunnelClient = secureTunnelClientService.CreateSecureTunnelClient(secureTunnelClientSettings, true);

            if (configuredSecureTunnelClient == null)
            {
                var msg = "Exit ConnectUsingSecuredConnection with error. Secure Tunnel Client was null.";
                VisuNetCC.Infrastructure.Log.Debug(this, msg, null);
                throw new Exception(msg);
            }

            this.secureTunnelClient = configuredSecureTunnelClient;

            this.secureTunnelOnErrorEventHandler = OnSecureTunnelError;
            configuredSecureTunnelClient.OnError += this.secureTunnelOnErrorEventHandler;
            configuredSecureTunnelClient.Start();

            dispatcher.Invoke(() =>
            {
                VncClient.vncControl.EnableAutoReconnect = false;
                VncClient.vncControl.FullScreen = false;
                VncClient.vncControl.ScaleEnable = false;

                VncClient.vncControl.ConnectAsyncEx("127.0.0.1", secureTunnelClientSettings.SecureTunnelLocalPort,
                    AesEncryption.DecryptStringFromBytes(DesktopSharingPassword ?? VncClientControl.Password));
            });
        }

        private void ConnectUsingUnsecuredConnection()
        {
            // capabilityTester is null when RefreshDataAsync found no online data or failed. The
            // exception makes EstablishUnsecuredVncConnectionAsync log the failure and disconnect.
            if (this.capabilityTester == null)
            {
                VisuNetCC.Infrastructure.Log.Error(this, $"Could not get the capability tester for the session shadowing. It is null.", null);
                throw new ArgumentNullException("capabilityTester", "The capability tester is null.");
            }

            // This path runs only when the tunnel is disabled on the device, so a device that
            // supports tunnel settings gets a notice saying the tunnel is not activated.
            if (this.capabilityTester.SupportSecureTunnelSettings())
            {
                VisuNetCC.Infrastructure.Log.Debug(this, Strings.SessionShadowingViewModel_SecureTunnelNotActivated, null);
                ShowNotificationBar(Strings.SessionShadowingViewModel_SecureTunnelNotActivated);
            }

            dispatcher.Invoke(() =>
            {
                var hostName = HostName;

                VncClient.vncControl.EnableAutoReconnect = true;
                VncClient.vncControl.FullScreen = false;
                VncClient.vncControl.ScaleEnable = false;
                // Port 5900 is the standard VNC port. Unlike the tunnel path, this direct
                // connection turns auto-reconnect on.
                VncClient.vncControl.ConnectAsyncEx(hostName, 5900, AesEncryption.DecryptStringFromBytes(DesktopSharingPassword ?? VncClientControl.Password));
            });
        }

        /// <summary>
        /// Wraps the direct connect in Task.Run. Any exception is logged, triggers Disconnect
        /// (which broadcasts ObservationStopped) and yields false, so Connect skips the observation
        /// broadcast.
        /// </summary>
        private async Task<bool> EstablishUnsecuredVncConnectionAsync()
        {
            return await Task.Run(() =>
            {
                try
                {
                    ConnectUsingUnsecuredConnection();
                    return true;
                }
                catch (Exception ex)
                {
                    VisuNetCC.Infrastructure.Log.Error(this, $"Could not connect to {HostName}! (No Secure Tunnel)", ex);
                    Disconnect();
                    return false;
                }
            });
        }

        /// <summary>
        /// Same contract as the unsecured variant, but starts the secure tunnel first; on failure,
        /// Disconnect also stops a tunnel that was already started.
        /// </summary>
        private async Task<bool> EstablishSecureVncConnectionAsync()
        {
            return await Task.Run(() =>
            {
                try
                {
                    ConnectUsingSecuredConnection();
                    return true;
                }
                catch (Exception ex)
                {
                    VisuNetCC.Infrastructure.Log.Error(this, $"Could not connect to {HostName}! (Secure Tunnel)", ex);
                    Disconnect();
                    return false;
                }
            });
        }

        private void ShowNotificationBar(string notificationText)
        {
            NotificationText = notificationText;
            ShowNotification = true;
        }

        private void HideNotificationBar()
        {
            NotificationText = string.Empty;
            ShowNotification = false;
            // Clearing this flag here means each Connect starts with certificate notices no longer
            // suppressed.
            useDefaultCertificateFound = false;
        }

        private void VncControl_OnDisableRemoteInputChanged(object sender, AxViewerX._ISmartCodeVNCViewerEvents_OnDisableRemoteInputChangedEvent e)
        {
            VisuNetCC.Infrastructure.Log.Debug(this, $"VncControl_OnDisableRemoteInputChanged: {e.remoteInputEnabled}", null);
        }

        private void VncControl_Disconnected(object sender, EventArgs e)
        {
            VisuNetCC.Infrastructure.Log.Debug(this, $"VncControl_Disconnected", null);
            // The viewer reporting a disconnect, including one the server started, makes Connect
            // available again.
            ConnectionState = VncConnectionState.Disconnected;
        }

        private void VncControl_ConnectionAccepted(object sender, AxViewerX._ISmartCodeVNCViewerEvents_ConnectionAcceptedEvent e)
        {
            VisuNetCC.Infrastructure.Log.Debug(this, $"VncControl_ConnectionAccepted: {e.bstrServerAddress}", null);
        }

        private void VncControl_Connecting(object sender, EventArgs e)
        {
            VisuNetCC.Infrastructure.Log.Debug(this, $"VncControl_Connecting", null);
            ConnectionState = VncConnectionState.Connecting;
        }

        private void VncControl_ConnectedEvent(object sender, EventArgs e)
        {
            VisuNetCC.Infrastructure.Log.Debug(this, $"VncControl_ConnectedEvent", null);
            ConnectionState = VncConnectionState.Connected;
        }

        private void VncControl_AuthenticationFailed(object sender, AxViewerX._ISmartCodeVNCViewerEvents_AuthenticationFailedEvent e)
        {
            VisuNetCC.Infrastructure.Log.Debug(this, $"VncControl_AuthenticationFailed", null);
            // A failed password check ends in Disconnected without any notice, so the user can
            // retry with Connect.
            ConnectionState = VncConnectionState.Disconnected;
        }

        /// <summary>
        /// Each branch tests a different error code, and codes with no branch are ignored. A later
        /// notice replaces an earlier one because ShowNotificationBar overwrites the text. The
        /// socket, listener and could-not-stop errors also call Disconnect.
        /// </summary>
        private void OnSecureTunnelError(object sender, SecureTunnelEventArgs e)
        {
            if (e.Error == SecureTunnelError.SecureTunnelErrorNone)
            {
                VisuNetCC.Infrastructure.Log.Debug(this, Strings.SessionShadowingViewModel_SecureTunnelErrorNone, null);
                ShowNotificationBar(Strings.SessionShadowingViewModel_SecureTunnelErrorNone);
            }

            if (e.Error == SecureTunnelError.SecureTunnelErrorCertificateUseDefault)
            {
                VisuNetCC.Infrastructure.Log.Debug(this, Strings.SessionShadowingViewModel_SecureTunnelErrorCertificateUseDefault, null);
                ShowNotificationBar(Strings.SessionShadowingViewModel_SecureTunnelErrorCertificateUseDefault);
                // Suppresses the name-mismatch and chain-error notices that the tunnel may report
                // after falling back to the default certificate.
                this.useDefaultCertificateFound = true;
            }

            if (e.Error == SecureTunnelError.SecureTunnelErrorCertificateNotAvailable)
            {
                VisuNetCC.Infrastructure.Log.Debug(this, Strings.SessionShadowingViewModel_SecureTunnelErrorCertificateNotAvailable, null);
                ShowNotificationBar(Strings.SessionShadowingViewModel_SecureTunnelErrorCertificateNotAvailable);
            }

            if (e.Error == SecureTunnelError.SecureTunnelErrorCertificateNameMismatch && !this.useDefaultCertificateFound)
            {
                VisuNetCC.Infrastructure.Log.Debug(this, Strings.SessionShadowingViewModel_SecureTunnelErrorCertificateNameMismatch, null);
                ShowNotificationBar(Strings.SessionShadowingViewModel_SecureTunnelErrorCertificateNameMismatch);
            }

            if (e.Error == SecureTunnelError.SecureTunnelErrorCertificateChainError && !this.useDefaultCertificateFound)
            {
                VisuNetCC.Infrastructure.Log.Debug(this, Strings.SessionShadowingViewModel_SecureTunnelErrorCertificateChainError, null);
                ShowNotificationBar(Strings.SessionShadowingViewModel_SecureTunnelErrorCertificateChainError);
            }

            if (e.Error == SecureTunnelError.SecureTunnelErrorSocketNotAvailable)
            {
                VisuNetCC.Infrastructure.Log.Debug(this, Strings.SessionShadowingViewModel_SecureTunnelErrorSocketNotAvailable, null);
                ShowNotificationBar(Strings.SessionShadowingViewModel_SecureTunnelErrorSocketNotAvailable);

                Disconnect();
            }

            if (e.Error == SecureTunnelError.SecureTunnelErrorListenerNotConnected)
            {
                VisuNetCC.Infrastructure.Log.Debug(this, Strings.SessionShadowingViewModel_SecureTunnelErrorListenerNotConnected, null);
                ShowNotificationBar(Strings.SessionShadowingViewModel_SecureTunnelErrorListenerNotConnected);

                Disconnect();
            }

            if (e.Error == SecureTunnelError.SecureTunnelErrorCouldNotStop)
            {
                VisuNetCC.Infrastructure.Log.Debug(this, Strings.SessionShadowingViewModel_SecureTunnelErrorCouldNotStop, null);
                ShowNotificationBar(Strings.SessionShadowingViewModel_SecureTunnelErrorCouldNotStop);

                Disconnect();
            }
        }

        /// <summary>
        /// Fallback when the device has no online data. Because SecureTunnelServiceEnabled becomes
        /// true and the port becomes -1, a later Connect takes the secure-tunnel path with that
        /// port.
        /// </summary>
        private void ClearData()
        {
            this.HostName = string.Empty;
            this.SecureTunnelServiceEnabled = true;
            this.SecureTunnelRemotePort = -1;
            this.DesktopSharingPassword = new byte[0];
            this.capabilityTester = null;
            this.Status = VisuNetCC.Db.Models.ConnectionStatus.Unknown;
            this.MouseDisabled = false;
            this.KeyboardDisabled = false;
            this.TouchDisabled = false;
        }

        #region IDbDataAware / Messages

        public override void RefreshData()
        {
            // Nothing to do synchronously; all loading happens in RefreshDataAsync.
            return;
        }

        public async Task RefreshDataAsync()
        {
            try
            {
                DeviceModel device = null;
                var deviceId = DeviceId;

                using (var db = this.dbProvider.GetDb())
                {
                    // FirstAsync throws when no device has this id. The catch below then logs the
                    // error and leaves every property as it was.
                    device = await db.Devices
                        .Include(x => x.OnlineData)
                        .Include(x => x.OfflineData)
                        .FirstAsync(x => x.Id == deviceId);
                }

                // Values are copied only when the nested online-data record exists; otherwise
                // ClearData resets everything, including Status and capabilityTester.
                if (device?.OnlineData?.OnlineData != null)
                {
                    Status = device.Status;
                    HostName = device.HostName;
                    capabilityTester = new VersionCapabilityTester(device.OnlineData.CurrentServiceVersion, device.OnlineData.OnlineData.ShellVersion);
                    SecureTunnelServiceEnabled = device.OnlineData.OnlineData.SecureTunnelServiceEnabled;
                    SecureTunnelRemotePort = device.OnlineData.OnlineData.SecureTunnelRemotePort;
                    DesktopSharingPassword = device.OnlineData.OnlineData.DesktopSharingPassword;
                    // The device stores enabled flags and the dialog shows disabled flags, so each
                    // is inverted; for example, MouseEnabled true gives MouseDisabled false.
                    MouseDisabled = !device.OnlineData.OnlineData.LocalInputState.MouseEnabled;
                    KeyboardDisabled = !device.OnlineData.OnlineData.LocalInputState.KeyboardEnabled;
                    TouchDisabled = !device.OnlineData.OnlineData.LocalInputState.TouchEnabled;
                }
                else
                {
                    ClearData();
                }

                // A missing or empty service version is treated as compatible, so it never blocks
                // the commands.
                if (!string.IsNullOrEmpty(device?.OnlineData?.CurrentServiceVersion))
                {
                    IsServiceVersionTooNew = !VersionCapabilityTester.IsProtocolRevisionCompatible(device?.OnlineData?.CurrentServiceVersion);
                }
                else
                {
                    IsServiceVersionTooNew = false;
                }

                // This method can run on a thread-pool thread when called from
                // OnDeviceChangedMessage, so the notification for all properties, HostName
                // included, is raised on the UI dispatcher.
                this.dispatcher.BeginInvoke(() =>
                {
                    RaisePropertiesChanged();
                });
            }
            catch (Exception ex)
            {
                VisuNetCC.Infrastructure.Log.Error(this, $"Could not update online data view.", ex);
            }
        }

        public override void RegisterMessages()
        {
            // The null-conditional call makes registration a no-op when no messenger was resolved.
            this.messenger?.Register<DbDeviceChangedMessage>(this, OnDeviceChangedMessage);
        }

        public override void UnregisterMessages()
        {
            this.messenger?.Unregister<DbDeviceChangedMessage>(this, OnDeviceChangedMessage);
        }

        private void OnDeviceChangedMessage(DbDeviceChangedMessage obj)
        {
            // Only online data changes for this device trigger a reload, which runs off the messenger's
            // thread.
            if (obj.DeviceId == this.DeviceId)
            {
                if (obj.DeviceChangeType == DeviceChangeType.OnlineDataChanged)
                {
                    // The reload is not awaited, so an exception in it is handled only by
                    // RefreshDataAsync's own catch.
                    Task.Run(RefreshDataAsync);
                }
            }
        }

        #endregion IDbDataAware / Messages
    }
}
