/*
 * Keeps the bands of a DevExpress TableView in step with their columns. When the set of visible
 * columns changes, every band with no visible column is hidden. When the column chooser list
 * changes, every band that still has a visible column is shown again. Both handlers are hooked
 * through dependency property descriptors in OnAttached and unhooked in OnDetaching, so they react
 * only while the behavior is attached.
 */
using DevExpress.Mvvm.UI.Interactivity;
using DevExpress.Xpf.Grid;
using System;
using System.ComponentModel;
using System.Linq;

namespace VisuNetCC.Controls
{
    public class HideAndShowBandBehavior : Behavior<TableView>
    {
        private readonly DependencyPropertyDescriptor visibleColumnsDescriptor = DependencyPropertyDescriptor.FromProperty(TableView.VisibleColumnsProperty, typeof(TableView));
        private readonly DependencyPropertyDescriptor columnChooserColumnsDescriptor = DependencyPropertyDescriptor.FromProperty(TableView.ColumnChooserColumnsProperty, typeof(TableView));

        protected override void OnAttached()
        {
            base.OnAttached();

            visibleColumnsDescriptor.AddValueChanged(AssociatedObject, VisibleColumnsChanged);
            columnChooserColumnsDescriptor.AddValueChanged(AssociatedObject, HiddenColumnsChanged);
        }

        protected void VisibleColumnsChanged(object sender, EventArgs args)
        {
            // Bands with an empty Columns collection also match, because Any is false for them, so
            // they are hidden as well.
            AssociatedObject.Grid.Bands.Where(c => !c.Columns.Any(q => q.Visible))
                .ToList()
                .ForEach(c => c.Visible = false);
        }
        protected void HiddenColumnsChanged(object sender, EventArgs args)
        {
            // Bands whose columns are all hidden are left as they are, so a band hidden by
            // VisibleColumnsChanged stays hidden until one of its columns is visible again.
            AssociatedObject.Grid.Bands
                .Where(c => c.Columns.Any(q => q.Visible))
                .ToList()
                .ForEach(c => c.Visible = true);
        }

        protected override void OnDetaching()
        {
            // The descriptors keep references to these handlers, so removing them here releases
            // the view from the behavior.
            visibleColumnsDescriptor.RemoveValueChanged(AssociatedObject, VisibleColumnsChanged);
            columnChooserColumnsDescriptor.RemoveValueChanged(AssociatedObject, HiddenColumnsChanged);
            base.OnDetaching();
        }
    }
}
