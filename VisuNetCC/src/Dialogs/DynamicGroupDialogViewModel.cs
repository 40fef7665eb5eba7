/*
 * Dialog model for defining a dynamic device group by its name and by which device states,
 * offline, online or other, it shows. It is marked for DevExpress POCO generation, so instances
 * come from Create, which builds a runtime subclass whose virtual properties raise change
 * notifications.
 */
using System.Collections.Generic;
using DevExpress.Mvvm;
using DevExpress.Mvvm.DataAnnotations;
using DevExpress.Mvvm.ModuleInjection;
using DevExpress.Mvvm.POCO;
using VisuNetCC.DataTypes;
using VisuNetCC.Properties;

namespace VisuNetCC.Dialogs
{
    [POCOViewModel]
    public class DynamicGroupDialogViewModel
    {
        protected readonly Dictionary<string, bool> isInvalid = new Dictionary<string, bool>();
        
        public static DynamicGroupDialogViewModel Create()
        {
            return ViewModelSource.Create(() => new DynamicGroupDialogViewModel());
        }
        /// <summary>
        /// Protected so that callers go through Create and get the generated subclass rather than a
        /// plain instance without notifications.
        /// </summary>
        protected DynamicGroupDialogViewModel()
        {
        }

        public virtual bool ContainsError { get; set; }
        public virtual string Name { get; set; }
        public virtual bool ShowOffline { get; set; }
        public virtual bool ShowOnline { get; set; }
        public virtual bool ShowOther { get; set; }
    }
}
