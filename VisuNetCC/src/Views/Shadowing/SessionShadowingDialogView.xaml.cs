/*
 * Shadows a remote session through a Windows Forms VNC viewer hosted in WPF. Toolbar toggles
 * switch the viewer between view-only and remote control, and between scaled and unscaled display.
 * Each time the DataContext becomes a SessionShadowingDialogViewModel, the view subscribes to
 * SessionShadowingMessage under that model's DeviceId token. On a Connected message it reapplies
 * both toggle states. Unloading unsubscribes, disposes the host and drops the viewer reference.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms.Integration;
using DevExpress.Mvvm;
using DevExpress.Xpf.Bars;
using VisuNetCC.Controls;
using VisuNetCC.Infrastructure;
using VisuNetCC.Infrastructure.DataTypes;
using VisuNetCC.Infrastructure.Interfaces;
using VisuNetCC.Infrastructure.Messages;

namespace VisuNetCC.Views.Shadowing
{
    /// <summary>
    /// Interaction logic for SessionShadowingDialogView.xaml
    /// </summary>
    public partial class SessionShadowingDialogView : UserControl
    {
        /// <summary>
        /// Resolved once in the constructor and checked both when the view loads and when the
        /// control toggle is clicked.
        /// </summary>
        private readonly IPrivilegeService privilegeService;
        /// <summary>
        /// Set only when the new DataContext is a SessionShadowingDialogViewModel; Unloaded reads
        /// its DeviceId to unregister.
        /// </summary>
        private SessionShadowingDialogViewModel dialogViewModel;
        
        public SessionShadowingDialogView()
        {
            InitializeComponent();
            DataContextChanged += SessionShadowingView_DataContextChanged;
            vncClient.vncControl.MessageBoxes = false;
            vncClient.Visible = false;
            privilegeService = IoC.Instance.Get<IPrivilegeService>();
        }

        private void SessionShadowingView_Loaded(object sender, RoutedEventArgs e)
        {
            barItemEnableControl.IsEnabled = privilegeService.HasPrivilege(Privilege.FullFeatureUser);
        }

        private void SessionShadowingView_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Unregistering the old token first keeps messages for the previous device from
            // reaching this view.
            if (e.OldValue is SessionShadowingDialogViewModel oldViewModel)
            {
                Messenger.Default.Unregister<SessionShadowingMessage>(this, oldViewModel.DeviceId, OnSessionShadowingMessageReceived);
            }
            if (e.NewValue is SessionShadowingDialogViewModel newViewModel)
            {
                dialogViewModel = newViewModel;
                Messenger.Default.Register<SessionShadowingMessage>(this, newViewModel.DeviceId, OnSessionShadowingMessageReceived);
            }
        }

        private void OnSessionShadowingMessageReceived(SessionShadowingMessage message)
        {
            if (message.MessageType == SessionShadowingMessage.SessionShadowingMessageType.Connected)
            {
                // An unchecked or null control toggle means view-only.
                vncClient.vncControl.ViewOnly = barItemEnableControl.IsChecked.GetValueOrDefault() == false;
                vncClient.vncControl.StretchMode = barItemEnableFullscreen.IsChecked.Value? ViewerX.ScreenStretchMode.ssmScaled : ViewerX.ScreenStretchMode.ssmNone;
            }
        }

        private void barItemEnableControl_CheckedChanged(object sender, ItemClickEventArgs e)
        {
            // The privilege is checked again here, not only through the toggle's IsEnabled state.
            if (!privilegeService.HasPrivilege(Privilege.FullFeatureUser))
            {
                return;
            }

            var viewOnly = barItemEnableControl.IsChecked.GetValueOrDefault() == false;
            vncClient.vncControl.ViewOnly = viewOnly;
            if (!viewOnly)
            {
                // Sent only when switching into control, not when returning to view-only.
                dialogViewModel.SendNotificationThatRemoteControlHasStarted();
            }
            
        }

        private void barItemEnableFullscreen_CheckedChanged(object sender, ItemClickEventArgs e)
        {
            // Checked scales the remote screen to fit (ssmScaled); unchecked shows it unscaled
            // (ssmNone).
            vncClient.vncControl.StretchMode = barItemEnableFullscreen.IsChecked.Value
                ? ViewerX.ScreenStretchMode.ssmScaled
                : ViewerX.ScreenStretchMode.ssmNone;
        }

        private void SessionShadowingView_Unloaded(object sender, RoutedEventArgs routedEventArgs)
        {
            // Handlers are detached before the host is disposed.
            DataContextChanged -= SessionShadowingView_DataContextChanged;
            Messenger.Default.Unregister<SessionShadowingMessage>(this, dialogViewModel.DeviceId, OnSessionShadowingMessageReceived);
            winFormsHost.Dispose();
            vncClient = null;
        }
    }
}
