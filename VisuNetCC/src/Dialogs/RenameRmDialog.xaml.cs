using System.Windows.Controls;

namespace VisuNetCC.Dialogs
{
    /// <summary>
    /// Interaction logic for RenameRmDialogView.xaml
    /// </summary>
    public partial class RenameRmDialogView : UserControl
    {
        /// <summary>
        /// InitializeComponent loads the XAML; named elements are null before it runs.
        /// </summary>
        public RenameRmDialogView()
        {
            InitializeComponent();
        }
    }
}
