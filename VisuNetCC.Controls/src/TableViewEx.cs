using System.Linq;
using System.Windows.Controls;
using DevExpress.Xpf.Grid;

namespace VisuNetCC.Controls;

/// <summary>
/// A table view whose rows can be refused for selection: each newly selected row is offered to
/// CanSelectRow, and a refused row is taken out of the selection again.
/// </summary>
public class TableViewEx : TableView
{
    public event CanSelectRowEventHandler CanSelectRow;

    protected override void OnSelectionChanged(SelectionChangedEventArgs e)
    {
        base.OnSelectionChanged(e);

        // After the base call, so that listeners see the removal after the addition.
        foreach (var row in e.AddedItems.Cast<object>().ToList())
        {
            var args = new CanSelectRowEventArgs { RowHandle = Items.IndexOf(row), Row = row };
            CanSelectRow?.Invoke(this, args);
            if (!args.CanSelect)
            {
                SelectedItems.Remove(row);
            }
        }
    }
}
