using System.Windows.Controls;

namespace VisuNetCC.Views.RMDevices
{
    /// <summary>
    ///     Interaction logic for ActionLogView.xaml
    /// </summary>
    public partial class ActionLogView : UserControl
    {
        public ActionLogView()
        {
            // Loads the XAML content declared for the action log.
            InitializeComponent();
        }
    }
}
