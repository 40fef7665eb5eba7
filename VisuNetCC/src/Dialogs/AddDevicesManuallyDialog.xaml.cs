using System.Windows.Controls;

namespace VisuNetCC.Dialogs
{
   /// <summary>
   /// Interaction logic for AddDevicesManuallyDialog.xaml
   /// </summary>
   public partial class AddDevicesManuallyDialog : UserControl
   {
      /// <summary>
      /// View for adding devices by hand. The code-behind only loads its XAML.
      /// </summary>
      public AddDevicesManuallyDialog()
      {
         this.InitializeComponent();
      }
   }
}
