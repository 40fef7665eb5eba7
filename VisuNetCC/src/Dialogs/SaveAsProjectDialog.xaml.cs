using System.Windows.Controls;

namespace VisuNetCC.Dialogs
{
    /// <summary>
    /// Interaction logic for SaveAsProjectDialog.xaml
    /// </summary>
    public partial class SaveAsProjectDialog : UserControl
    {
        /// <summary>
        /// InitializeComponent loads the XAML; named elements are null before it runs.
        /// </summary>
        public SaveAsProjectDialog()
        {
            InitializeComponent();
        }
    }
}
