/*
 * Holds the folder name typed into the add-group dialog, as a DevExpress POCO view model created
 * through ViewModelSource.
 */
using DevExpress.Mvvm;
using DevExpress.Mvvm.DataAnnotations;
using DevExpress.Mvvm.POCO;

namespace VisuNetCC.Dialogs
{
   [POCOViewModel]
   public class AddGroupDeviceModel : ViewModelBase
   {
      public static AddGroupDeviceModel Create()
      {
         return ViewModelSource.Create<AddGroupDeviceModel>();
      }

      protected AddGroupDeviceModel()
      {
      }

      public virtual string Foldername { get; set; }
   }
}
