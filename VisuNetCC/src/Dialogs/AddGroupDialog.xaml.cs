using System.Windows.Controls;

namespace VisuNetCC.Dialogs
{
   /// <summary>
   /// Interaction logic for AddGroupDialog.xaml
   /// </summary>
   public partial class AddGroupDialog : UserControl
   {
      /// <summary>
      /// View for the add-group dialog. The code-behind only loads its XAML.
      /// </summary>
      public AddGroupDialog()
      {
         InitializeComponent();
      }
   }
}
