using System.Windows.Controls;

namespace VisuNetCC.Views.Main
{
    /// <summary>
    /// Interaction logic for MainRecentFilesView.xaml
    /// </summary>
    public partial class MainRecentFilesView : UserControl
    {
        public MainRecentFilesView()
        {
            // Builds the controls declared in the XAML; this view has no code-behind logic.
            InitializeComponent();
        }
    }
}
