using System.Windows.Controls;

namespace VisuNetCC.Views.SettingsDialogs.Shell5
{
    /// <summary>
    /// Interaction logic for MouseSettingsTab.xaml
    /// </summary>
    public partial class MouseSettingsTab : UserControl
    {
        /// <summary>
        /// Builds the controls declared in the XAML; this tab has no code-behind logic.
        /// </summary>
        public MouseSettingsTab()
        {
            InitializeComponent();
        }
    }
}
