using DevExpress.Mvvm;
using DevExpress.Mvvm.DataAnnotations;
using DevExpress.Mvvm.POCO;
using VisuNetCC.Infrastructure;

namespace VisuNetCC.Dialogs
{
    /// <summary>
    /// View model for the add folder dialog.
    /// </summary>
    [POCOViewModel]
    public class AddGroupDeviceModel : ViewModelBase
    {

        #region Fluent API

        /// <summary>
        /// Creates the generated POCO proxy. The constructor is protected to force this path.
        /// </summary>
        public static AddGroupDeviceModel Create()
        {
            return ViewModelSource<AddGroupDeviceModel>.Create();
        }

        #endregion

        /// <summary>
        /// The virtual property is overridden by the proxy to raise change notifications.
        /// </summary>
        protected AddGroupDeviceModel()
        {
        }

        /// <summary>
        /// The name of the new folder.
        /// </summary>
        public virtual string Foldername { get; set; }
    }
}
