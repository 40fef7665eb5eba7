/*
 * Supplies a fixed tree to bind to: a collection holding one expanded root item named "Root",
 * created in the constructor. The public setter lets a caller replace the whole collection.
 */
using System.Collections.ObjectModel;
using VisuNetCC.CommunicationServices;
using VisuNetCC.DataTypes.Tree;
using VisuNetCC.Interfaces;
using VisuNetCC.Views.RMDevices.ActionDialogs;

namespace VisuNetCC.Views.RMDevices
{
    public class RMDevicesViewModelDesignTime
    {
        public RMDevicesViewModelDesignTime()
        {
            this.TreeItems = new ObservableCollection<TreeViewRootItem>();
            var treeViewRootItem = new TreeViewRootItem { TreeName = "Root", IsExpanded = true };
            this.TreeItems.Add(treeViewRootItem);
        }

        public ObservableCollection<TreeViewRootItem> TreeItems { get; set; }
    }
}
