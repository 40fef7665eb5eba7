using System.Windows.Controls;

namespace VisuNetCC.ProfileDialogs
{
    /// <summary>
    /// The connection features of a profile (auto connect, retry, backup connection), opened by name
    /// by OpenEditAutoConnectDialogCommand with an AutoConnectViewModel.
    /// </summary>
    public partial class AutoConnectSettingsView : UserControl
    {
        public AutoConnectSettingsView()
        {
            InitializeComponent();
        }
    }
}
