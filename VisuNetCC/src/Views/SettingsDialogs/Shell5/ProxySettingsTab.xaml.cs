using System.Windows.Controls;

namespace VisuNetCC.Views.SettingsDialogs.Shell5
{
    /// <summary>
    /// Interaction logic for ProxySettingsTab.xaml
    /// </summary>
    public partial class ProxySettingsTab : UserControl
    {
        /// <summary>
        /// Builds the controls declared in the XAML; this tab has no code-behind logic.
        /// </summary>
        public ProxySettingsTab()
        {
            InitializeComponent();
        }
    }
}
