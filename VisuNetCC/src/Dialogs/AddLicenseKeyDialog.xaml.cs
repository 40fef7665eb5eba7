using System.Windows.Controls;

namespace VisuNetCC.Dialogs
{
   /// <summary>
   /// Interaction logic for AddLicenseKeyDialog.xaml
   /// </summary>
   public partial class AddLicenseKeyDialog : UserControl
   {
      /// <summary>
      /// View for the license key dialog. The code-behind only loads its XAML.
      /// </summary>
      public AddLicenseKeyDialog()
      {
         InitializeComponent();
      }
   }
}
