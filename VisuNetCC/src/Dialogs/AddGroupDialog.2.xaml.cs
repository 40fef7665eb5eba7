using System.Windows.Controls;

namespace VisuNetCC.Dialogs
{
    /// <summary>
    /// Interaction logic for AddGroupDialog.xaml
    /// </summary>
    public partial class AddGroupDialog : UserControl
    {
        public AddGroupDialog()
        {
            // Loads the markup from AddGroupDialog.xaml, which declares no child elements.
            this.InitializeComponent();
        }
    }
}
