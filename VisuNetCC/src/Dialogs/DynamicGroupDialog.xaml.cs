/*
 * Pairs the dynamic group dialog view with a POCO view model. Its properties hold the group name,
 * three filters for showing offline, online and other entries, and an error flag.
 */
namespace VisuNetCC.Dialogs
{
    using System.Collections.Generic;
    using System.Windows.Controls;
    using DevExpress.Mvvm.DataAnnotations;
    using DevExpress.Mvvm.POCO;

    /// <summary>
    /// Interaction logic for DynamicGroupDialog.xaml
    /// </summary>
    public partial class DynamicGroupDialog : UserControl
    {
        public DynamicGroupDialog()
        {
            InitializeComponent();
        }
    }

    /// <summary>
    /// The constructor is protected, so instances come from Create, where ViewModelSource builds a
    /// generated subclass that adds change notification to the virtual properties.
    /// </summary>
    [POCOViewModel]
    public class DynamicGroupDialogViewModel
    {
        protected DynamicGroupDialogViewModel()
        { }

        public static DynamicGroupDialogViewModel Create()
        {
            return ViewModelSource.Create(() => new DynamicGroupDialogViewModel());
        }

        public virtual string Name { get; set; }

        public virtual bool ShowOffline { get; set; }

        public virtual bool ShowOnline { get; set; }

        public virtual bool ShowOther { get; set; }

        protected readonly Dictionary<string, bool> isInvalid = new Dictionary<string, bool>();

        public virtual bool ContainsError { get; set; }
    }
}
