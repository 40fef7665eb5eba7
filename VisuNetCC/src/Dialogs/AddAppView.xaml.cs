using System.Windows.Controls;

namespace VisuNetCC.Dialogs
{
   /// <summary>
   /// Interaction logic for AddAppView.xaml
   /// </summary>
   public partial class AddAppView : UserControl
   {
      /// <summary>
      /// View for the add-app dialog. The code-behind only loads its XAML.
      /// </summary>
      public AddAppView()
      {
         InitializeComponent();
      }
   }
}
