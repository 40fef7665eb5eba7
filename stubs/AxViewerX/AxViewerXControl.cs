// Stand-in for the ActiveX VNC viewer interop, written from the program's callers: a plain WinForms control that
// takes the viewer's settings and connects to nothing (the viewer runs on Windows only and is not rebuilt here).
using System;
using System.Windows.Forms;

namespace AxViewerX
{
    public delegate void _ISmartCodeVNCViewerEvents_ConnectionAcceptedEventHandler(object sender, _ISmartCodeVNCViewerEvents_ConnectionAcceptedEvent e);

    public delegate void _ISmartCodeVNCViewerEvents_AuthenticationFailedEventHandler(object sender, _ISmartCodeVNCViewerEvents_AuthenticationFailedEvent e);

    public delegate void _ISmartCodeVNCViewerEvents_OnDisableRemoteInputChangedEventHandler(object sender, _ISmartCodeVNCViewerEvents_OnDisableRemoteInputChangedEvent e);

    public class _ISmartCodeVNCViewerEvents_ConnectionAcceptedEvent
    {
        public string bstrServerAddress;
    }

    public class _ISmartCodeVNCViewerEvents_AuthenticationFailedEvent
    {
    }

    public class _ISmartCodeVNCViewerEvents_OnDisableRemoteInputChangedEvent
    {
        public bool remoteInputEnabled;
    }

    // The viewer control: its settings are kept, a connect attempt reports Disconnected at once.
    public class AxViewerXControl : Control
    {
        public event EventHandler ConnectedEvent;

        public event EventHandler Connecting;

        public event EventHandler Disconnected;

        public event _ISmartCodeVNCViewerEvents_ConnectionAcceptedEventHandler ConnectionAccepted;

        public event _ISmartCodeVNCViewerEvents_AuthenticationFailedEventHandler AuthenticationFailed;

        public event _ISmartCodeVNCViewerEvents_OnDisableRemoteInputChangedEventHandler OnDisableRemoteInputChanged;

        public bool MessageBoxes { get; set; }

        public bool ViewOnly { get; set; }

        public bool EnableAutoReconnect { get; set; }

        public bool FullScreen { get; set; }

        public bool ScaleEnable { get; set; }

        public ViewerX.ScreenStretchMode StretchMode { get; set; }

        public void ConnectAsyncEx(string host, int port, string password)
        {
            Disconnected?.Invoke(this, EventArgs.Empty);
        }

        public void Disconnect()
        {
        }
    }
}
