using System.Windows.Controls;

namespace VisuNetCC.Dialogs
{
    /// <summary>
    /// Interaction logic for ProjectLoginDialog.xaml
    /// </summary>
    public partial class ProjectLoginDialog : UserControl
    {
        /// <summary>
        /// InitializeComponent loads the XAML; named elements are null before it runs.
        /// </summary>
        public ProjectLoginDialog()
        {
            InitializeComponent();
        }
    }
}
