using System.Windows.Controls;
using DevExpress.Mvvm.POCO;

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
            // No caller creates the settings view model; the view does, as its POCO proxy.
            DataContext = ViewModelSource.Create<MainSettingsViewModel>();
        }
    }
}
