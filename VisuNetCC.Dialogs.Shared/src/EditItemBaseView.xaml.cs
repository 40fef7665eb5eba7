/*
 * Code-behind for a UserControl that registers two dependency properties, ItemContent of any type
 * and HeaderText as a string, both defaulting to null, so markup using the control can set or bind
 * them.
 */
using System.Windows;
using System.Windows.Controls;

namespace VisuNetCC.Dialogs.Shared
{
    /// <summary>
    /// Interaction logic for EditItemBaseView.xaml
    /// </summary>
    public partial class EditItemBaseView : UserControl
    {
        public EditItemBaseView()
        {
            InitializeComponent();
        }

        public object ItemContent
        {
            // The wrappers only forward to GetValue and SetValue. WPF bindings and styles set the
            // dependency property directly, so logic added to a wrapper would not run for them.
            get { return (object)GetValue(ItemContentProperty); }
            set { SetValue(ItemContentProperty, value); }
        }

        /// <summary>
        /// The registered name has to match the wrapper property's name for XAML to resolve it.
        /// </summary>
        public static readonly DependencyProperty ItemContentProperty = DependencyProperty.Register("ItemContent",
                                                                                                    typeof(object),
                                                                                                    typeof(EditItemBaseView),
                                                                                                    new UIPropertyMetadata(null));


        public string HeaderText
        {
            get { return (string)GetValue(HeaderTextProperty); }
            set { SetValue(HeaderTextProperty, value); }
        }

        public static readonly DependencyProperty HeaderTextProperty = DependencyProperty.Register("HeaderText",
                                                                                                    typeof(string),
                                                                                                    typeof(EditItemBaseView),
                                                                                                    new UIPropertyMetadata(null));
    }
}
