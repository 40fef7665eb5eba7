using System.Windows.Controls;

namespace VisuNetCC.Views.Device
{
    /// <summary>
    /// Interaction logic for SessionShadowingView.xaml
    /// </summary>
    public partial class SessionShadowingView : UserControl
    {
        public SessionShadowingView()
        {
            // Loads the XAML; the named image and document service stay null until this runs.
            InitializeComponent();
        }
    }
}
