using System.Windows.Controls;

namespace VisuNetCC.Views.Main
{
    /// <summary>
    /// Interaction logic for MainSettingsView.xaml
    /// </summary>
    public partial class MainSettingsView : UserControl
    {
        public MainSettingsView()
        {
            // Builds the controls declared in the XAML; this view has no code-behind logic.
            InitializeComponent();
        }
    }
}
