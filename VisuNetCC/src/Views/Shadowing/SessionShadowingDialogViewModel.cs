/*
 * Runs a dialog that shows a device's desktop over VNC, either directly or through a local secure
 * tunnel, and offers commands that switch the device's local mouse, keyboard and touch input and
 * open its task switcher. On view load it reads the device from the database, hooks viewer events
 * and a device-changed subscription, then connects. Unloading reverses those steps and
 * disconnects. Viewer events and tunnel errors drive ConnectionState, which refreshes the status
 * text and whether Connect and Disconnect are available. The loaded data (host, tunnel port,
 * password, capability tester, service version) decides how a connection is made and which device
 * commands are enabled.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using DevExpress.Mvvm;
using DevExpress.Mvvm.DataAnnotations;
using DevExpress.Mvvm.POCO;
using Microsoft.EntityFrameworkCore;
using VisuNetCC.CommunicationServices;
using VisuNetCC.CommunicationServices.Monitoring;
using VisuNetCC.Controls;
using VisuNetCC.Db;
using VisuNetCC.Db.Base;
using VisuNetCC.Db.Interfaces;
using VisuNetCC.Db.Models;
using VisuNetCC.Infrastructure;
using VisuNetCC.Infrastructure.DataTypes;
using VisuNetCC.Infrastructure.Interfaces;
using VisuNetCC.Infrastructure.Messages;
using VisuNetCC.Models;
using VisuNetCC.Properties;
using AxViewerX;
using VisuNetCC4.Shared.Helper;
using VisuNetCC4.Shared.Interfaces;
using VisuNetCC4.Shared.Models;
using VisuNetCC.Db.Messages;

#pragma warning disable 1591 // Disable warning for missing XML comment on publicly visible type or member.

namespace VisuNetCC.Views.Shadowing
{
    /// <summary>
    /// ViewModelSource builds a subclass of this type at runtime that raises change notifications
    /// for the virtual properties and exposes the [Command] methods as commands.
    /// </summary>
    [POCOViewModel]
    public class SessionShadowingDialogViewModel : DbDataAwareViewModelBase
    {
        /// <summary>
        /// Backing field for ConnectionState; written by Connect, Disconnect and the viewer event
        /// handlers.
        /// </summary>
        private VncConnectionState connectionState;

        /// <summary>
        /// Holds the exact delegate attached to the tunnel's OnError, so Disconnect can detach that
        /// same instance.
        /// </summary>
        private EventHandler<SecureTunnelEventArgs> secureTunnelOnErrorEventHandler;

        /// <summary>
        /// Assigned only by ConnectUsingSecuredConnection; Disconnect detaches its error handler
        /// and stops it.
        /// </summary>
        private SecureTunnelClient secureTunnelClient;

        /// <summary>
        /// Set when the tunnel reports that it uses the default certificate. While true,
        /// OnSecureTunnelError hides the name-mismatch and chain-error notices. HideNotificationBar
        /// resets it, so every Connect starts with it false.
        /// </summary>
        private bool useDefaultCertificateFound;

        #region vm fields

        /// <summary>
        /// Built in RefreshDataAsync from the service and shell versions, and null after ClearData.
        /// ConnectUsingUnsecuredConnection throws when it is null.
        /// </summary>
        private VersionCapabilityTester capabilityTester;
        private readonly RmDeviceServiceLocator deviceServiceLocator;
        private readonly IMessenger messenger;
        private readonly IDbProvider dbProvider;
        private readonly IDispatcher dispatcher;
        private readonly IPrivilegeService privilegeService;
        private readonly RmDeviceServiceLocator rmDeviceServiceLocator;

        #endregion

        /// <summary>
        /// The constructor is protected, so this factory is the way in. It returns the
        /// runtime-built subclass whose virtual properties notify.
        /// </summary>
        public static SessionShadowingDialogViewModel Create(int deviceId)
        {
            return ViewModelSource.Create(() => new SessionShadowingDialogViewModel(deviceId));
        }

        /// <summary>
        /// DeviceId selects both the database row that RefreshDataAsync loads and the device
        /// service that every command calls.
        /// </summary>
        protected SessionShadowingDialogViewModel(int deviceId)
        {
            DeviceId = deviceId;

            // Injected dependencies
            this.deviceServiceLocator = IoC.Instance.Get<RmDeviceServiceLocator>();
            this.messenger = IoC.Instance.Get<IMessenger>();
            this.dbProvider = IoC.Instance.Get<IDbProvider>();
            this.dispatcher = IoC.Instance.Get<IDispatcher>();
            this.privilegeService = IoC.Instance.Get<IPrivilegeService>();
            this.rmDeviceServiceLocator = IoC.Instance.Get<RmDeviceServiceLocator>();
        }

        /// <summary>
        /// Get/Set the vnc connection state.
        /// </summary>
        public VncConnectionState ConnectionState
        {
            get { return connectionState; }
            set
            {
                // The Connect and Disconnect checks and the ConnectionStatus text all read this
                // state, so all three are refreshed after every assignment, even when the value
                // did not change.
                SetProperty(ref connectionState, value, () => ConnectionState);

                RaiseCanExecuteChanged(() => this.Connect());
                RaiseCanExecuteChanged(() => this.Disconnect());
                RaisePropertyChanged(() => this.ConnectionStatus);
            }
        }

        /// <summary>
        /// Text for the status display. In the Connecting and Connected states the resource format
        /// is filled with HostName, so a host named "panel-3" appears inside the Connected text.
        /// Any other state gives the Unknown text.
        /// </summary>
        public string ConnectionStatus
        {
            get
            {
                switch (this.ConnectionState)
                {
                    case VncConnectionState.Disconnected:
                        return Strings.DesktopSharing_Disconnected;
                    case VncConnectionState.Connecting:
                        return string.Format(Strings.DesktopSharing_Connecting, this.HostName);
                    case VncConnectionState.Connected:
                        return string.Format(Strings.DesktopSharing_Connected, this.HostName);
                    default:
                        return Strings.DesktopSharing_Unknown;
                }
            }
        }

        public virtual int DeviceId { get; set; }
        public string HostName { get; private set; }

        /// <summary>
        /// Assigned by the view. It must be set before OnViewLoaded runs, because handlers are
        /// attached to its vncControl there.
        /// </summary>
        public VncClientControl VncClient { get; set; }

        public virtual bool EnableFullscreen { get; set; }
        public virtual bool EnableControl { get; set; }

        public virtual bool SecureTunnelServiceEnabled { get; set; }
        public virtual int SecureTunnelRemotePort { get; set; }
        public virtual string NotificationText { get; set; }
        public virtual bool ShowNotification { get; set; }

        /// <summary>
        /// Encrypted password bytes taken from the device's online data. They are decrypted with
        /// AesEncryption just before connecting, and VncClientControl.Password is used instead when
        /// this is null.
        /// </summary>
        public virtual byte[] DesktopSharingPassword { get; set; }

        /// <summary>
        /// The command checks compare this with Online.
        /// </summary>
        public virtual ConnectionStatus Status { get; set; }

        public virtual bool TouchDisabled { get; set; }
        public virtual bool KeyboardDisabled { get; set; }
        public virtual bool MouseDisabled { get; set; }

        /// <summary>
        /// True when IsProtocolRevisionCompatible rejects the device's reported service version. It
        /// disables the input and task-switcher commands.
        /// </summary>
        public virtual bool IsServiceVersionTooNew { get; set; }

        


        /// <summary>
        /// Data is loaded first so that HostName, the tunnel settings and the password are in place
        /// when Connect runs. Viewer events are hooked before connecting so the first Connecting
        /// and Connected events reach ConnectionState.
        /// </summary>
        [Command]
        public async Task OnViewLoaded()
        {
            await RefreshDataAsync();

            this.VncClient.vncControl.ConnectedEvent += this.VncControl_ConnectedEvent;
            this.VncClient.vncControl.Connecting += this.VncControl_Connecting;
            this.VncClient.vncControl.ConnectionAccepted += this.VncControl_ConnectionAccepted;
            this.VncClient.vncControl.Disconnected += this.VncControl_Disconnected;
            this.VncClient.vncControl.AuthenticationFailed += this.VncControl_AuthenticationFailed;
            this.VncClient.vncControl.OnDisableRemoteInputChanged += this.VncControl_OnDisableRemoteInputChanged;

            this.RegisterMessages();

            // Connect directly after loading
            await this.Connect();
        }

        /// <summary>
        /// Mirrors OnViewLoaded: it detaches the same handlers and the subscription, then closes
        /// the tunnel and the viewer.
        /// </summary>
        [Command]
        public void OnViewUnloaded()
        {
            this.VncClient.vncControl.ConnectedEvent -= this.VncControl_ConnectedEvent;
            this.VncClient.vncControl.Connecting -= this.VncControl_Connecting;
            this.VncClient.vncControl.ConnectionAccepted -= this.VncControl_ConnectionAccepted;
            this.VncClient.vncControl.Disconnected -= this.VncControl_Disconnected;
            this.VncClient.vncControl.AuthenticationFailed -= this.VncControl_AuthenticationFailed;
            this.VncClient.vncControl.OnDisableRemoteInputChanged -= this.VncControl_OnDisableRemoteInputChanged;

            this.UnregisterMessages();
            // This will destroy the connection if the tab/dialog is closed for any reason
            this.Disconnect();
        }

        

        [Command]
        public async Task Connect()
        {
            // BeginInvoke queues the state change and the notice reset on the UI thread without
            // waiting, and connection setup continues at once.
            this.dispatcher.BeginInvoke(() =>
            {
                this.ConnectionState = VncConnectionState.Connecting;

                this.HideNotificationBar();
            });

            bool vncConnectionCreated;
            // After ClearData this flag is true, so a device without online data is tried through
            // the tunnel.
            if (this.SecureTunnelServiceEnabled)
            {
                vncConnectionCreated = await this.EstablishSecureVncConnectionAsync();
            }
            else
            {
                vncConnectionCreated = await this.EstablishUnsecuredVncConnectionAsync();
            }

            // A failed attempt has already run Disconnect inside the Establish methods. Only
            // success broadcasts ObservationStarted on the default messenger, with DeviceId as
            // token, and asks the device to show a notice.
            if (vncConnectionCreated)
            {
                this.dispatcher.BeginInvoke(() =>
                {
                    Messenger.Default.Send(new SessionShadowingMessage() { MessageType = SessionShadowingMessage.SessionShadowingMessageType.ObservationStarted }, this.DeviceId);

                    this.SendNotificationThatObservationHasStarted();
                });
            }
        }

        public bool CanConnect()
        {
            // Connecting is allowed only from Disconnected, so the command is blocked while a
            // connection is Connecting or Connected.
            return this.ConnectionState == VncConnectionState.Disconnected;
        }

        [Command]
        public void Disconnect()
        {
            // The handler is detached before Stop so that errors raised while stopping do not
            // reach OnSecureTunnelError, which itself calls Disconnect for several errors.
            if (this.secureTunnelClient != null)
            {
                if (this.secureTunnelOnErrorEventHandler != null)
                {
                    this.secureTunnelClient.OnError -= this.secureTunnelOnErrorEventHandler;
                }

                this.secureTunnelClient?.Stop();
            }

            // The viewer session is closed as well, with auto reconnect off so it does not resume
            // on its own.
            this.dispatcher.Invoke(() =>
            {
                this.VncClient.vncControl.EnableAutoReconnect = false;
                this.VncClient.vncControl.Disconnect();
            });

            // Through the property setter this also makes Connect available again.
            this.ConnectionState = VncConnectionState.Disconnected;

            this.HideNotificationBar();

            // ObservationStopped is sent on every call, including calls from failed connects,
            // tunnel errors and unloading.
            Messenger.Default.Send(new SessionShadowingMessage() { MessageType = SessionShadowingMessage.SessionShadowingMessageType.ObservationStopped }, this.DeviceId);
        }

        public bool CanDisconnect()
        {
            // Available only when Connected. OnViewUnloaded, failed connects and tunnel errors
            // call Disconnect directly, bypassing this check.
            return this.ConnectionState == VncConnectionState.Connected;
        }

        




        /// <summary>
        /// Only the input named by param gets a value; the other two stay null when passed on. The
        /// value sent is the inverse of the Disabled flag, so "Mouse" with MouseDisabled true sends
        /// mouseEnabled false, keyboard null and touch null. Matching ignores case; an unknown name
        /// sends three nulls, and a null param throws.
        /// </summary>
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

            var deviceService = this.rmDeviceServiceLocator.GetInstance(this.DeviceId);
            await deviceService.SetLocalInputStateAsync(mouseEnabled, keyboardEnabled, touchEnabled);

            // make immediate refresh for updating full device status with new input states
            this.ForceRefresh();
        }

        /// <summary>
        /// Needs the ShutdownDevice privilege, a connected device and a protocol revision this application
        /// still understands.
        /// </summary>
        public bool CanLocalInputStateChanged(string param)
        {
            return privilegeService.HasPrivilege(Privilege.ShutdownDevice)
                && this.Status == Db.Models.ConnectionStatus.Online && this.IsServiceVersionTooNew == false;
        }


        [Command]
        public void OpenTaskSwitcher()
        {
            // This command resolves the locator from the container on each call instead of using
            // the stored field.
            IoC.Instance.Get<RmDeviceServiceLocator>().GetInstance(this.DeviceId).OpenTaskSwitcher();
        }

        public bool CanOpenTaskSwitcher()
        {
            // Adds a capability check to the input-command conditions. The Online test comes
            // first, so the null tester left by ClearData (which sets the status to Unknown) is
            // never reached.
            return privilegeService.HasPrivilege(Privilege.ShutdownDevice)
                && this.Status == Db.Models.ConnectionStatus.Online && this.capabilityTester.SupportsOpeningTaskSwitcher()
                && this.IsServiceVersionTooNew == false;
        }


        /// <summary>
        /// Same path as the observation notice, but with the remote-control-started strings.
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

        private void SendMessage(string title, string text)
        {
            var deviceService = this.deviceServiceLocator.GetInstance(this.DeviceId);
            // Fire-and-forget on the thread pool: the caller does not wait, and a failure of
            // ShowNotificationAsync is not observed here.
            Task.Run(async () => await deviceService.ShowNotificationAsync(title, text));
        }

        private void ForceRefresh()
        {
            // Sent on the injected messenger, not on Messenger.Default, and carries DeviceId.
            var message = new RequestImmediateRefreshMessage(this.DeviceId);
            this.messenger.Send(message);
        }

        #region Private Connect Methods

        private void ConnectUsingSecuredConnection()
        {
            var sttClientSettings = new SecureTunnelClientSettings
            {
                SecureTunnelRemoteServer = this.HostName,
                SecureTunnelRemotePort = this.SecureTunnelRemotePort
            };

            var secureTunnelClientService = IoC.Instance.Get<ISecureTunnelClientService>();
            var secureTunnelClient = secureTunnelClientService.CreateSecureTunnelClient(sttClientSettings, true);

            // The exception is caught by EstablishSecureVncConnectionAsync, which logs it,
            // disconnects and returns false.
            if (secureTunnelClient == null)
            {
                Log.Debug(this, "Exit ConnectUsingSecuredConnection with error. Secure Tunnel Client was null.", null);
                throw new Exception("Exit ConnectUsingSecuredConnection with error. Secure Tunnel Client was null.");
            }

            // The client is stored and its handler attached before Start, so Disconnect can detach
            // and stop it even if a later step throws.
            this.secureTunnelClient = secureTunnelClient;
            this.secureTunnelOnErrorEventHandler = this.OnSecureTunnelError;
            secureTunnelClient.OnError += this.secureTunnelOnErrorEventHandler;
            secureTunnelClient.Start();

            // The viewer properties are set on the UI thread, and Invoke blocks the worker thread
            // until the connect call has been issued. Auto-reconnect stays off on the tunnel path.
            this.dispatcher.Invoke(() =>
            {
                this.VncClient.vncControl.EnableAutoReconnect = false;
                this.VncClient.vncControl.FullScreen = false;
                this.VncClient.vncControl.ScaleEnable = false;
                this.VncClient.vncControl.ConnectAsyncEx("127.0.0.1", sttClientSettings.SecureTunnelLocalPort,
                    AesEncryption.DecryptStringFromBytes(this.DesktopSharingPassword ?? VncClientControl.Password));
            });
        }

        private void ConnectUsingUnsecuredConnection()
        {
            // The tester is null only when RefreshDataAsync found no online data.
            if (this.capabilityTester == null)
            {
                Log.Error(this, "Could not get the capability tester for the session shadowing. It is null.");
                throw new ArgumentNullException(nameof(this.capabilityTester),
                    "The capability tester is null.");
            }

            // If the device supports tunnel settings yet the tunnel is off, a notice is shown, but
            // the direct connection still goes ahead.
            if (this.capabilityTester.SupportSecureTunnelSettings())
            {
                Log.Debug(this, Strings.SessionShadowingViewModel_SecureTunnelNotActivated, null);
                this.ShowNotificationBar(Strings.SessionShadowingViewModel_SecureTunnelNotActivated);
            }

            // A direct connection to the host on port 5900 with auto-reconnect on, unlike the
            // tunnel path.
            this.dispatcher.Invoke(() =>
            {
                string hostName = this.HostName;
                this.VncClient.vncControl.EnableAutoReconnect = true;
                this.VncClient.vncControl.FullScreen = false;
                this.VncClient.vncControl.ScaleEnable = false;
                this.VncClient.vncControl.ConnectAsyncEx(hostName, 5900,
                    AesEncryption.DecryptStringFromBytes(this.DesktopSharingPassword ?? VncClientControl.Password));
            });
        }

        /// <summary>
        /// Runs on the thread pool so that the blocking Invoke happens off the caller's thread. Any
        /// exception is logged, triggers Disconnect and turns into false.
        /// </summary>
        private async Task<bool> EstablishUnsecuredVncConnectionAsync()
        {
            return await Task.Run(() =>
            {
                try
                {
                    this.ConnectUsingUnsecuredConnection();
                    return true;
                }
                catch (Exception e)
                {
                    Log.Error(this, "Could not connect to " + this.HostName + "! (No Secure Tunnel)", e);
                    this.Disconnect();
                    return false;
                }
            });
        }

        /// <summary>
        /// Same contract as the direct variant: true once the tunnel and viewer connect calls are
        /// issued, false after logging and Disconnect on any exception.
        /// </summary>
        private async Task<bool> EstablishSecureVncConnectionAsync()
        {
            // Initially establish VNC connection and create tunnel
            return await Task.Run(() =>
            {
                try
                {
                    this.ConnectUsingSecuredConnection();
                    return true;
                }
                catch (Exception e)
                {
                    Log.Error(this, "Could not connect to " + this.HostName + "! (Secure Tunnel)", e);
                    this.Disconnect();
                    return false;
                }
            });
        }

        #endregion
        

        private void ShowNotificationBar(string notificationText)
        {
            this.NotificationText = notificationText;
            this.ShowNotification = true;
        }

        /// <summary>
        /// Also clears the default-certificate flag, so the suppression of certificate notices
        /// lasts only until the next Connect or Disconnect.
        /// </summary>
        private void HideNotificationBar()
        {
            this.NotificationText = string.Empty;
            this.ShowNotification = false;
            this.useDefaultCertificateFound = false;
        }

        #region VNC EVENTS

        private void VncControl_OnDisableRemoteInputChanged(object sender, _ISmartCodeVNCViewerEvents_OnDisableRemoteInputChangedEvent e)
        {
            Log.Debug(this, "VncControl_OnDisableRemoteInputChanged: " + e.remoteInputEnabled.ToString(), null);
        }

        /// <summary>
        /// Any disconnect reported by the viewer, including one it starts itself, makes Connect
        /// available again.
        /// </summary>
        private void VncControl_Disconnected(object sender, EventArgs e)
        {
            Log.Debug(this, "VncControl_Disconnected", null);
            this.ConnectionState = VncConnectionState.Disconnected;
        }

        private void VncControl_ConnectionAccepted(object sender, _ISmartCodeVNCViewerEvents_ConnectionAcceptedEvent e)
        {
            Log.Debug(this, "VncControl_ConnectionAccepted: " + e.bstrServerAddress, null);
        }

        private void VncControl_Connecting(object sender, EventArgs e)
        {
            Log.Debug(this, "VncControl_Connecting", null);
            this.ConnectionState = VncConnectionState.Connecting;
        }

        private void VncControl_ConnectedEvent(object sender, EventArgs e)
        {
            Log.Debug(this, "VncControl_ConnectedEvent", null);
            this.ConnectionState = VncConnectionState.Connected;
        }

        private void VncControl_AuthenticationFailed(object sender, _ISmartCodeVNCViewerEvents_AuthenticationFailedEvent e)
        {
            Log.Debug(this, "VncControl_AuthenticationFailed", null);
            // A rejected password ends the attempt in the same state as a disconnect.
            this.ConnectionState = VncConnectionState.Disconnected;
        }

        /// <summary>
        /// Every handled error shows a notice. The socket, listener and could-not-stop errors also
        /// disconnect, while the certificate errors only inform. Values not listed here are
        /// ignored.
        /// </summary>
        private void OnSecureTunnelError(object sender, SecureTunnelEventArgs e)
        {
            switch (e.Error)
            {
                case SecureTunnelError.SecureTunnelErrorNone:
                    Log.Debug(this, Strings.SessionShadowingViewModel_SecureTunnelErrorNone, null);
                    this.ShowNotificationBar(Strings.SessionShadowingViewModel_SecureTunnelErrorNone);
                    break;

                case SecureTunnelError.SecureTunnelErrorCertificateUseDefault:
                    Log.Debug(this, Strings.SessionShadowingViewModel_SecureTunnelErrorCertificateUseDefault, null);
                    this.ShowNotificationBar(Strings.SessionShadowingViewModel_SecureTunnelErrorCertificateUseDefault);
                    // Later name-mismatch and chain errors on this connection are suppressed until
                    // HideNotificationBar runs.
                    this.useDefaultCertificateFound = true;
                    break;

                case SecureTunnelError.SecureTunnelErrorCertificateNotAvailable:
                    Log.Debug(this, Strings.SessionShadowingViewModel_SecureTunnelErrorCertificateNotAvailable, null);
                    this.ShowNotificationBar(Strings.SessionShadowingViewModel_SecureTunnelErrorCertificateNotAvailable);
                    break;

                case SecureTunnelError.SecureTunnelErrorCertificateNameMismatch:
                    if (!this.useDefaultCertificateFound)
                    {
                        Log.Debug(this, Strings.SessionShadowingViewModel_SecureTunnelErrorCertificateNameMismatch, null);
                        this.ShowNotificationBar(Strings.SessionShadowingViewModel_SecureTunnelErrorCertificateNameMismatch);
                    }
                    break;

                case SecureTunnelError.SecureTunnelErrorCertificateChainError:
                    if (!this.useDefaultCertificateFound)
                    {
                        Log.Debug(this, Strings.SessionShadowingViewModel_SecureTunnelErrorCertificateChainError, null);
                        this.ShowNotificationBar(Strings.SessionShadowingViewModel_SecureTunnelErrorCertificateChainError);
                    }
                    break;

                case SecureTunnelError.SecureTunnelErrorSocketNotAvailable:
                    Log.Debug(this, Strings.SessionShadowingViewModel_SecureTunnelErrorSocketNotAvailable, null);
                    this.ShowNotificationBar(Strings.SessionShadowingViewModel_SecureTunnelErrorSocketNotAvailable);
                    this.Disconnect();
                    break;

                case SecureTunnelError.SecureTunnelErrorListenerNotConnected:
                    Log.Debug(this, Strings.SessionShadowingViewModel_SecureTunnelErrorListenerNotConnected, null);
                    this.ShowNotificationBar(Strings.SessionShadowingViewModel_SecureTunnelErrorListenerNotConnected);
                    this.Disconnect();
                    break;

                case SecureTunnelError.SecureTunnelErrorCouldNotStop:
                    Log.Debug(this, Strings.SessionShadowingViewModel_SecureTunnelErrorCouldNotStop, null);
                    this.ShowNotificationBar(Strings.SessionShadowingViewModel_SecureTunnelErrorCouldNotStop);
                    this.Disconnect();
                    break;
            }
        }

        #endregion

        /// <summary>
        /// Used when the device has no online data: no host, a port of -1, an empty password array,
        /// no tester, Unknown status and all inputs shown as enabled.
        /// </summary>
        private void ClearData()
        {
            this.HostName = string.Empty;
            this.SecureTunnelServiceEnabled = true; // Force using secured connection, because we cannot really know if the device supports it
            this.SecureTunnelRemotePort = -1;
            this.DesktopSharingPassword = new byte[]{};
            this.capabilityTester = null;
            this.Status = Db.Models.ConnectionStatus.Unknown;
            this.MouseDisabled = false;
            this.KeyboardDisabled = false;
            this.TouchDisabled = false;
        }

        #region DbDataAwareViewModelBase Implementation

        /// <inheritdoc/>
        public override void RefreshData()
        {
            // We are only using the async variant
        }

        /// <summary>
        /// FirstAsync throws when no device has this DeviceId; the catch logs it and leaves the
        /// previous values unchanged. Values are copied only when the nested online data exists;
        /// otherwise ClearData runs. The all-properties refresh on the UI thread is what updates
        /// bindings to HostName, whose plain setter raises nothing.
        /// </summary>
        public async Task RefreshDataAsync()
        {
            try
            {
                DeviceModel device = null;
                // Copied to a local so the query captures a plain int rather than the view model.
                int id = this.DeviceId;

                using (Db.Db db = this.dbProvider.GetDb())
                {
                    device = await db.Devices.Include(x => x.OnlineData)
                        .Include(x => x.OfflineData)
                        .FirstAsync(x => x.Id == id);
                }

                if (device?.OnlineData?.OnlineData != null)
                {
                    this.Status = device.Status;
                    this.HostName = device.HostName;

                    this.capabilityTester = new VersionCapabilityTester(device.OnlineData.CurrentServiceVersion,
                        device.OnlineData.OnlineData.ShellVersion);

                    this.SecureTunnelServiceEnabled = device.OnlineData.OnlineData.SecureTunnelServiceEnabled;
                    this.SecureTunnelRemotePort = device.OnlineData.OnlineData.SecureTunnelRemotePort;
                    this.DesktopSharingPassword = device.OnlineData.OnlineData.DesktopSharingPassword;
                    this.MouseDisabled = !device.OnlineData.OnlineData.LocalInputState.MouseEnabled;
                    this.KeyboardDisabled = !device.OnlineData.OnlineData.LocalInputState.KeyboardEnabled;
                    this.TouchDisabled = !device.OnlineData.OnlineData.LocalInputState.TouchEnabled;
                }
                else
                {
                    ClearData();
                }

                // A missing or empty version counts as not too new, so this check does not block
                // the commands.
                if(!string.IsNullOrEmpty(device?.OnlineData?.CurrentServiceVersion))
                {
                    this.IsServiceVersionTooNew = VersionCapabilityTester.IsProtocolRevisionCompatible(device?.OnlineData?.CurrentServiceVersion) == false;
                }
                else
                {
                    this.IsServiceVersionTooNew = false;
                }

                this.dispatcher.BeginInvoke(() =>
                {
                    this.RaisePropertiesChanged();
                });
            }
            catch (Exception ex)
            {
                Log.Error(this, "Could not update online data view.", ex);
            }
        }

        /// <inheritdoc/>
        public override void RegisterMessages()
        {
            // Registered with this view model as recipient; the null-conditional skips
            // registration when no messenger was resolved.
            this.messenger?.Register<DbDeviceChangedMessage>(this, this.OnDeviceChangedMessage);
        }

        /// <inheritdoc/>
        public override void UnregisterMessages()
        {
            this.messenger?.Unregister<DbDeviceChangedMessage>(this, this.OnDeviceChangedMessage);
        }

        private void OnDeviceChangedMessage(DbDeviceChangedMessage obj)
        {
            // Only online-data changes for this device trigger a reload. The reload runs on the
            // thread pool and is not awaited.
            if (obj.DeviceId == this.DeviceId && obj.DeviceChangeType == DeviceChangeType.OnlineDataChanged)
            {
                Task.Run(this.RefreshDataAsync);
            }
        }

        #endregion

    }
}
