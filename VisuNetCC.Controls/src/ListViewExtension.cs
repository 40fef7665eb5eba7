/*
 * A ListView that copies its selection into a dependency property after each selection change, so
 * a view model can receive it through a OneWayToSource binding.
 */
using System.Collections;
using System.Windows;
using System.Windows.Controls;

namespace VisuNetCC.Controls
{
    public class ListViewExtension : ListView
    {
        public static readonly DependencyProperty SelectedItemsProperty =
            DependencyProperty.Register("SelectedItems", typeof (IList), typeof (ListViewExtension),
                new PropertyMetadata(null));

        public new IList SelectedItems
        {
            get { return (IList) GetValue(SelectedItemsProperty); }
            set
            {
                // Writes from code or from a two-way binding throw; only SetValue in
                // OnSelectionChanged updates the value.
                throw new System.Data.ReadOnlyException(
                    "This property is read-only. To bind to it you must use 'Mode=OneWayToSource'.");
            }
        }

        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            base.OnSelectionChanged(e);

            SetValue(SelectedItemsProperty, base.SelectedItems);
        }
    }
}
